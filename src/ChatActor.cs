/// <summary>
/// Plain holder for one chat participant; ScChatInfo fills it and sets LegionName only when
/// HaveLegion is true.
/// </summary>
public class ChatActor
{
    #region Property Definition
    public long UID { get; set; }
    public string Name { get; set; }
    public int VipLevel { get; set; }
    public bool HaveLegion
    {
        get;
        set;
    }
    public string LegionName
    {
        get;
        set;
    }

    //超链接类型
    public ChatHyperlinkType hyperLinkType { get; set; }

    #endregion
}
