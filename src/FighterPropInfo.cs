using UnityEngine;

/// <summary>
/// 战斗道具信息
/// </summary>
public class FighterPropInfo
{
    /// <summary>
    /// 加成值
    /// </summary>
    private int _fighterPropValue;

    /// <summary>
    /// 加成值
    /// </summary>
    public int FighterPropValue
    {
        get { return _fighterPropValue; }
        set { _fighterPropValue = value; }
    }

    /// <summary>
    /// 倍数
    /// </summary>
    private int _fighterPropMultiple;

    /// <summary>
    /// 倍数
    /// </summary>
    public int FighterPropMultiple
    {
        get { return _fighterPropMultiple; }
        set { _fighterPropMultiple = value; }
    }
}
