/*
 * Holds what the client knows about each player in a matched battle: identity, tank templates,
 * rank-related template IDs, team, loading and battle progress, skills and equipped tech IDs.
 * Almost every member is a plain stored property. IsSameTeam is computed on each read by finding
 * the local player's own entry in the battle loading controller's TeamMatchedUserItemList and
 * comparing team bytes, so that list must already hold the local player. The skill and tech lists
 * are created lazily, so their getters never return null. MatchedUserSkillInfo pairs a skill ID
 * with the number of uses left.
 */
using System.Collections.Generic;
using Net.Model;

public class TeamMatchedUserItem
{
    private long _userID;
    private int _tankTemplateID;
    private int _tankResTemplateID;
    private string _userNickName;
    private int _userLevel;
    private string _legionName;
    private int _militrayTemplateID;
    private int _expoitTemplateID;
    private bool _isSameTeam;
	/// <summary>
	/// The team is stored as a byte; two players are on the same side exactly when these bytes are
	/// equal.
	/// </summary>
	private byte _userTeam;
	private int _userPartTotal;
    private PlayerLoadingState _loadingState;
    /// <summary>
    /// Defaults to Actor until set otherwise.
    /// </summary>
    private PlayerType _playerType = PlayerType.Actor;
    private List<MatchedUserSkillInfo> _matchedUserSkillInfoList;
    private List<int> _techIDList;
    private bool _isJoinBattle;
    private bool _isBattleBuildComplate;


    private byte _isShowPlatformName;
    private string _strPlatformName;
    private int _nationalID;
    private bool _isShowNationalFlag;

    /// <summary>
    /// 玩家ID
    /// </summary>
    public long UserID
    {
        get { return _userID; }
        set { _userID = value; }
    }

    /// <summary>
    /// 坦克模板ID
    /// </summary>
    public int TankTemplateID
    {
        get { return _tankTemplateID; }
        set { _tankTemplateID = value; }
    }

    /// <summary>
    /// 坦克资源模板ID
    /// </summary>
    public int TankResTemplateID
    {
        get { return _tankResTemplateID; }
        set { _tankResTemplateID = value; }
    }

    /// <summary>
    /// 昵称
    /// </summary>
    public string UserNickName
    {
        get { return _userNickName; }
        set { _userNickName = value; }
    }

    /// <summary>
    /// 等级
    /// </summary>
    public int UserLevel
    {
        get { return _userLevel; }
        set { _userLevel = value; }
    }

    /// <summary>
    /// 军团名字
    /// </summary>
    public string LegionName
    {
        get { return _legionName; }
        set { _legionName = value; }
    }

    /// <summary>
    /// 军职ID
    /// </summary>
    public int MilitrayTemplateID
    {
        get { return _militrayTemplateID; }
        set { _militrayTemplateID = value; }
    }

    /// <summary>
    /// 战功ID
    /// </summary>
    public int ExpoitTemplateID
    {
        get { return _expoitTemplateID; }
        set { _expoitTemplateID = value; }
    }

    /// <summary>
    /// 是否为同队
    /// </summary>
    public bool IsSameTeam
    {
        get
        {
            // Example: if the local entry has team 1, every entry with team 1 reports true,
            // including the local player's own, and an entry with team 2 reports false.
            TeamMatchedUserItem userInfo = GameSystem.Instance.UIController.UILoadingController.UIBattleLoadingController.TeamMatchedUserItemList.Find(p => p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
            return userInfo.UserTeam == this.UserTeam;
        }
    }

    /// <summary>
    /// 用户阵营
    /// </summary>
    public byte UserTeam
    {
        get { return _userTeam; }
        set { _userTeam = value; }
    }

    /// <summary>
    /// 灭灵值
    /// </summary>
    public int UserPartTotal
    {
        get { return _userPartTotal; }
        set { _userPartTotal = value; }
    }

    /// <summary>
    /// 用户Loading状态
    /// </summary>
    public PlayerLoadingState LoadingState
    {
        get { return _loadingState; }
        set { _loadingState = value; }
    }

    /// <summary>
    /// 用户类型：Actor或Spectator
    /// </summary>
    public PlayerType PlayerType
    {
        get { return _playerType; }
        set { _playerType = value; }
    }

    /// <summary>
    /// 用户技能信息列表
    /// </summary>
    public List<MatchedUserSkillInfo> MatchedUserSkillInfoList
    {
        get
        {
            // Lazy creation means callers can Add without a null check.
            if(_matchedUserSkillInfoList == null)
            {
                _matchedUserSkillInfoList = new List<MatchedUserSkillInfo>();
            }
            return _matchedUserSkillInfoList;
        }
        // Assigning null is allowed; the next read replaces it with a fresh empty list.
        set { _matchedUserSkillInfoList = value; }
    }

    /// <summary>
    /// 用户装备科技ID列表
    /// </summary>
    public List<int> TechIDList
    {
        get
        {
            // Follows the same lazy rule as the skill list.
            if( _techIDList == null)
            {
                _techIDList = new List<int>();
            }
            return _techIDList;
        }
        set { _techIDList = value; }
    }

    /// <summary>
    /// 玩家是否已经进入战斗
    /// </summary>
    public bool IsJoinBattle
    {
        get { return _isJoinBattle; }
        set { _isJoinBattle = value; }
    }

    /// <summary>
    /// 战场是否建造完成
    /// </summary>
    public bool IsBattleBuildComplate
    {
        get { return _isBattleBuildComplate; }
        set { _isBattleBuildComplate = value; }
    }

    public byte IsShowPlatformName
    {
        get { return _isShowPlatformName; }
        set { _isShowPlatformName = value; }
    }

    public string StrPlatformName
    {
        get { return _strPlatformName; }
        set { _strPlatformName = value; }
    }

    public int NationalID
    {
        get { return _nationalID; }
        set { _nationalID = value; }
    }

    public bool IsShowNationalFlag
    {
        get { return _isShowNationalFlag; }
        set { _isShowNationalFlag = value; }
    }
}

/// <summary>
/// One skill of a matched player; CanUsedCount is a byte, so it holds 0 to 255.
/// </summary>
public class MatchedUserSkillInfo
{
    /// <summary>
    /// 技能ID
    /// </summary>
    public int SkillID;

    /// <summary>
    /// 可用次数
    /// </summary>
    public byte CanUsedCount;
}
