using UnityEngine;

/// <summary>
/// One object a window keeps for building its content, usually the prefab of a list item, set on
/// the prefab. Extensions.GetGameParam(component, name) returns the Param of the GameParamItemInfo
/// on the child of that name; some windows read the one on the grid itself.
/// </summary>
public class GameParamItemInfo : MonoBehaviour
{
    public Object Param;
}
