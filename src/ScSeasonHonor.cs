/// <summary>
/// Decodes the player's current season honor, a single int after the user ID, and stores it through
/// the player's ranking info. The same file also defines RankingInfo, a plain holder for one
/// leaderboard entry whose properties only read and write their backing fields.
/// </summary>
public class ScSeasonHonor : NetMessageCommand
{
    private int _crrentHonor;


    public ScSeasonHonor()
    { }
    public override void ReadData()
    {
        // base.ReadData is empty, so calling it first does not shift the stream.
        base.ReadData();

        // The honor is the only payload field, a 4-byte big-endian int.
        _crrentHonor = ReadInt();

    }

    public override bool Execut()
    {
        // Execut only forwards the value and makes no check on its range.
        GameSystem.Instance.PlayerInfo.PlayerRankingInfo.SetSeasonHonor(_crrentHonor);
        return true;
    }
}
/// <summary>
/// There is no constructor or validation, so every field keeps its default of 0 or null until it is
/// set.
/// </summary>
public class RankingInfo
{
    private int _ranking;
    /// <summary>
    /// 排行
    /// </summary>
    public int Ranking
    {
        get { return _ranking; }
        set { _ranking = value; }
    }

    private long _uid;
    /// <summary>
    /// 玩家UID
    /// </summary>
    public long Uid
    {
        get { return _uid; }
        set { _uid = value; }
    }

    private long _legionId;
    /// <summary>
    /// 军团ID
    /// </summary>
    public long LegionId
    {
        get { return _legionId; }
        set { _legionId = value; }
    }

    private string _userName;
    /// <summary>
    /// 玩家名
    /// </summary>
    public string UserName
    {
        get { return _userName; }
        set { _userName = value; }
    }

    private string _legionName;
    /// <summary>
    /// 军团名
    /// </summary>
    public string LegionName
    {
        get { return _legionName; }
        set { _legionName = value; }
    }

    private long _score;
    /// <summary>
    /// 分数 胜率
    /// </summary>
    public long Score
    {
        get { return _score; }
        set { _score = value; }
    }

    private int _legionsAmount;
    /// <summary>
    /// 军团成员数
    /// </summary>
    public int LegionsAmount
    {
        get { return _legionsAmount; }
        set { _legionsAmount = value; }
    }

    private string _legionsMark;
    /// <summary>
    /// 军团标志
    /// </summary>
    public string LegionsMark
    {
        get { return _legionsMark; }
        set { _legionsMark = value; }
    }

    private OnlineState _onlineState;
    /// <summary>
    /// 在线状态
    /// </summary>
    public OnlineState OnlineState
    {
        get { return _onlineState; }
        set { _onlineState = value; }
    }

    private int _playerLevel;
    /// <summary>
    /// 玩家等级
    /// </summary>
    public int PlayerLevel
    {
        get { return _playerLevel; }
        set { _playerLevel = value; }
    }

    private long _junGong;
    /// <summary>
    /// 玩家军工数
    /// </summary>
    public long JunGong
    {
        get { return _junGong; }
        set { _junGong = value; }
    }

    private int _ladderTemplateID;
    /// <summary>
    /// 玩家的天梯段位 （！1-12）
    /// </summary>
    public int LadderTemplateID
    {
        get { return _ladderTemplateID; }
        set { _ladderTemplateID = value; }
    }
    
}
