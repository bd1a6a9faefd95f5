/*
 * Holds one user's settings and local state as properties that store whatever is assigned, with
 * two exceptions. CurTankControlMode turns a stored 0 into 1 when it is read. GetUserID parses the
 * string UserID into a number and returns 0 when it is null or empty.
 */
using System;

/// <summary>
/// 用户设置信息
/// </summary>
public class UserSettingInfo
{
    string _userID; //用户ID

    /// <summary>
    /// Stays false until something assigns it. A new instance starts false.
    /// </summary>
    bool _isGameSettingInited; //游戏设置信息是否已初始化,联网后为true
    string _resourceVersion;   //资源版本

    /// <summary>
    /// The int settings below start at 0 unless a value is assigned, except the music and sound
    /// fields.
    /// </summary>
    int _languageType;  //语言类别
    int _curTankControlMode; //当前用户选用的坦克控制模式
    int _tutorialFinished; //教程是否已经完成
    int _addFriendState; //个人设置里加别人为好友状态
    int _inviteLegionState; //个人设置里邀请公会状态
    int _teamInvitedState; //个人设置里邀请队伍状态
    /// <summary>
    /// Music and sound start at 1, unlike the other int fields, which start at 0.
    /// </summary>
    private int _musicValue = 1;//背景音乐开关
    private int _soundValue = 1;//音效开关
    string uname;//用户账户名
    string pwd;//用户登陆密码

    /// <summary>
    /// Starts at 0. Whatever shows the tip must increase it through the setter, because nothing
    /// here changes it.
    /// </summary>
    int _tipsCountToReduceQuality;//游戏自动降低画质提示次数,打开游戏后提示一次，会递增
    /// <summary>
    /// Starts at DateTime.MinValue until set, as does _importantChipEverydayTime.
    /// </summary>
    DateTime _buySkillInBattleNoticeTime;//在战局里购买技能提示时间，7天提示一次

    DateTime _importantChipEverydayTime;//每日重要芯片模块提示时间
    public UserSettingInfo()
    {

    }

    public string UserID
    {
        get { return _userID; }
        set { _userID = value; }
    }

    public long GetUserID()
    {
        // Int64.Parse throws FormatException for text that is not numeric and OverflowException
        // for values beyond the long range. A whitespace-only ID passes the check and throws.
        // "10086" gives 10086.
        if (!String.IsNullOrEmpty(UserID))
        {
            return Int64.Parse(UserID);
        }

        return 0;
    }

    public bool IsGameSettingInited
    {
        get { return _isGameSettingInited; }
        set { _isGameSettingInited = value; }
    }

    public string ResourceVersion
    {
        get { return _resourceVersion; }
        set { _resourceVersion = value; }
    }

    public int LanguageType
    {
        get { return _languageType; }
        set { _languageType = value; }
    }

    public int CurTankControlMode
    {
        get
        {
            // The getter writes 1 back into the field, so just reading the property changes a
            // stored 0.
            if (_curTankControlMode == 0)  //0.5代码的兼容处理，防止原来的数据为0.5的控制模式，增加代码的健壮性
            {
                _curTankControlMode = 1;
            }
            return _curTankControlMode;
        }
        set { _curTankControlMode = value; }
    }

    public int TutorialFinished
    {
        get { return _tutorialFinished; }
        set { _tutorialFinished = value; }
    }

    public int MusicValue
    {
        get { return _musicValue; }
        set { _musicValue = value; }
    }

    public int SoundValue
    {
        get { return _soundValue; }
        set { _soundValue = value; }
    }

    public int AddFriendState
    {
        get { return _addFriendState; }
        set { _addFriendState = value; }
    }

    public int InviteLegionState
    {
        get { return _inviteLegionState; }
        set { _inviteLegionState = value; }
    }

    public int TeamInvitedState
    {
        get { return _teamInvitedState; }
        set { _teamInvitedState = value; }
    }

    public string UName
    {
        get { return uname; }
        set { uname = value; }
    }

    public string Pwd
    {
        get { return pwd; }
        set { pwd = value; }
    }

    /// <summary>
    /// 游戏自动降低画质提示次数,打开游戏后提示一次，会递增
    /// </summary>
    public int TipsCountToReduceQuality
    {
        get { return _tipsCountToReduceQuality; }
        set { _tipsCountToReduceQuality = value; }
    }

    /// <summary>
    /// 在战局里购买技能提示时间，7天提示一次
    /// </summary>
    public DateTime BuySkillInBattleNoticeTime
    {
        get { return _buySkillInBattleNoticeTime; }
        set { _buySkillInBattleNoticeTime = value; }
    }

    public DateTime ImportantChipEverydayTime
    {
        get { return _importantChipEverydayTime; }
        set { _importantChipEverydayTime = value; }
    }
}
