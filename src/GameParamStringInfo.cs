using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named string values set on a prefab object, for example the "TankID" of each tank of the growth
/// line.
/// </summary>
public class GameParamStringInfo : MonoBehaviour
{
    /// <summary>
    /// One named value.
    /// </summary>
    [Serializable]
    public class GameParamString
    {
        public string Name;
        public string Value;
    }

    public List<GameParamString> Params = new List<GameParamString>();

    /// <summary>
    /// The value of the first entry with that name; null when there is none.
    /// </summary>
    public string GetGameParamStringValue(string paramName)
    {
        GameParamString param = Params.Find(p => p.Name == paramName);
        return param != null ? param.Value : null;
    }
}
