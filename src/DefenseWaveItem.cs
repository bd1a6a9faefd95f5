using Net.Model;
using System.Collections.Generic;

/// <summary>
/// One wave in a doubly linked chain of defense-mode waves; CreateNextWave keeps both links
/// consistent.
/// </summary>
public class DefenseWaveItem
{
    /// <summary>
    /// 当前波数
    /// </summary>
    public int WaveIndex;

    /// <summary>
    /// 下一波
    /// </summary>
    private List<ResourseItemInfo> _nextWaveMonsterItemList;

    /// <summary>
    /// 上一波
    /// </summary>
    public DefenseWaveItem PrevWave;

    /// <summary>
    /// 下一波
    /// </summary>
    public DefenseWaveItem NextWave;

	/// <summary>
	/// 下一波
	/// </summary>
	public List<ResourseItemInfo> NextWaveMonsterItemList
	{
        get { 
			// Created lazily, so reading this property never returns null, though the setter can
			// still store null until the next read.
			if(_nextWaveMonsterItemList == null)
			{
                _nextWaveMonsterItemList = new List<ResourseItemInfo>();
            }
            return _nextWaveMonsterItemList; 
        }
        set { _nextWaveMonsterItemList = value; }
    }

    public PreloadState PreloadState = PreloadState.NotPreload;
    /// <summary>
    /// 创建下一波
    /// </summary>
    /// <returns></returns>
    public DefenseWaveItem CreateNextWave()
    {
        DefenseWaveItem nextWave = new DefenseWaveItem();
        // Indices increase by one along the chain. Starting from wave 0, two calls give waves 1
        // and 2.
        nextWave.WaveIndex = this.WaveIndex + 1;
        // Any existing NextWave is replaced without unlinking it, so its PrevWave still points to
        // this wave.
        this.NextWave = nextWave;
        nextWave.PrevWave = this;

        return nextWave;
    }
}

/// <summary>
/// 怪波中的怪
/// </summary>
public class DefenseWaveMonsterItem
{
    /// <summary>
    /// 模版id
    /// </summary>
    private int _tankTemplateID;

    /// <summary>
    /// 模版id
    /// </summary>
    public int TankTemplateID
    {
        get { return _tankTemplateID; }
        set { _tankTemplateID = value; }
    }

    /// <summary>
    /// 资源模版Id
    /// </summary>
    private int _tankResTemplateID;

    /// <summary>
    /// 资源模版Id
    /// </summary>
    public int TankResTemplateID
    {
        get { return _tankResTemplateID; }
        set { _tankResTemplateID = value; }
    }

	#region userBaseInfo
    /// <summary>
    /// 昵称
    /// </summary>
    private string _userNickName;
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
    private int _userLevel;

    /// <summary>
    /// 等级
    /// </summary>
    public int UserLevel
    {
        get { return _userLevel; }
        set { _userLevel = value; }
    }

    /// <summary>
    /// 段位(天梯)
    /// </summary>
    private int _userDuanwei;

    /// <summary>
    /// 段位(天梯)
    /// </summary>
    public int UserDuanwei
    {
        get { return _userDuanwei; }
        set { _userDuanwei = value; }
    }

    /// <summary>
    /// 队伍
    /// </summary>
    private byte _userTeam;

    /// <summary>
    /// 队伍
    /// </summary>
    public byte UserTeam
    {
        get { return _userTeam; }
        set { _userTeam = value; }
    }

    /// <summary>
    /// 玩家类型
    /// </summary>
    private PlayerType _playerType;

    /// <summary>
    /// 玩家类型
    /// </summary>
    public PlayerType PlayerType
    {
        get { return _playerType; }
        set { _playerType = value; }
    }
    #endregion

    /// <summary>
    /// 波数
    /// </summary>
    private int _wave;

    /// <summary>
    /// 波数
    /// </summary>
    public int Wave
    {
        get { return _wave; }
        set { _wave = value; }
    }

    /// <summary>
    /// 技能信息
    /// </summary>
    private List<MatchedUserSkillInfo> _matchedUserSkillInfoList;

    /// <summary>
    /// 技能信息
    /// </summary>
    public List<MatchedUserSkillInfo> MatchedUserSkillInfoList
    {
        get {
            // Same lazy creation as TechIDList: reading never returns null.
            if(_matchedUserSkillInfoList == null)
            {
                _matchedUserSkillInfoList = new List<MatchedUserSkillInfo>();
            }
            return _matchedUserSkillInfoList; 
        }
        set { _matchedUserSkillInfoList = value; }
    }


    /// <summary>
    /// 科技列表
    /// </summary>
    private List<int> _techIDList;
    public List<int> TechIDList
    {
        get
        {
            if(_techIDList == null)
            {
                _techIDList = new List<int>();
            }
            return _techIDList;
        }
        set { _techIDList = value; }
    }
}
