using UnityEngine;

/// <summary>
/// Plain data record for an item granted in battle: its type, template id, count and multiplier.
/// </summary>
public class FighterItemInfo
{
    /// <summary>
    /// 战场道具类型
    /// </summary>
    public FighterItemType itemType;

    /// <summary>
    /// 道具模版Id
    /// </summary>
    public int itemTemplateId;

    /// <summary>
    /// 道具数量
    /// </summary>
    public int itemCount;

    /// <summary>
    /// 倍数
    /// </summary>
    public int fighterItemMultiple;
}
