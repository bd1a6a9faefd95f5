using UnityEngine;
using System;
using Net.Model;

/// <summary>
/// Shared state and hooks for the battle ranking windows. Subclasses find the transforms and
/// widgets they use in InitUI.
/// </summary>
public abstract class BaseRecord : MonoBehaviour
{
    protected Transform _windowDuoQi;
    protected Transform _windowZiYouHunZhan;
    protected Transform _windowShaLu;
    protected Transform _windowTianti;
    protected Transform _windowDefendGlory;
    /// <summary>
    /// 战斗名称
    /// </summary>
    protected UILabel _lblBattleModel;
    /// <summary>
    /// 继续按钮
    /// </summary>
    protected UIButton _btnContinue;
    /// <summary>
    /// 花钻石复活按钮
    /// </summary>
    protected UIButton _btnFuHuoBuyDiamond;
    /// <summary>
    /// 立即复活按钮
    /// </summary>
    protected UIButton _btnLiJiFuHuo;
    /// <summary>
    /// 倒计时
    /// </summary>
    protected UILabel _lblCountDown;
    /// <summary>
    /// 记录列表
    /// </summary>
    protected UIGrid _recordGrid;
    /// <summary>
    /// 蓝队玩家列表
    /// </summary>
    protected UIGrid _gridBlue;
    /// <summary>
    /// 红队玩家列表
    /// </summary>
    protected UIGrid _gridRed;

    /// <summary>
    /// 砖石不足
    /// </summary>
    protected UILabel _lblDiamodNotEnough;
    /// <summary>
    /// 砖石数
    /// </summary>
    protected UILabel _lblDiamod;
    /// <summary>
    /// 按钮背景颜色
    /// </summary>
    protected UISprite _spReviveFg;
    /// <summary>
    /// 复活倒计时
    /// </summary>
    protected UILabel _lblReviveImmediately;
    /// <summary>
    /// 战斗结束倒计时
    /// </summary>
    protected UILabel _lblContinueCountdown;

    /// <summary>
    /// 死亡复活倒计时
    /// </summary>
    public bool IsDeathCountdown;

    /// <summary>
    /// 下次倒计时时间
    /// </summary>
    protected DateTime _lastSecondTime;



    /// <summary>
    /// 关闭动画
    /// </summary>
    protected bool isClosing;

    protected bool _isBattleEndShowWindow;
    protected DateTime _recordWindowShowCountdown;

    /// <summary>
    /// Negative, so the scale shrinks during the close animation.
    /// </summary>
    protected float AnimationSuoFangSpeed = -2.2f;
    protected float AnimationYiDoongSpeed = 3f;
    /// <summary>
    /// World-space distance at which the close animation stops and the window hides.
    /// </summary>
    protected float CloseDistance = 0.21f;

    /// <summary>
    /// Read from the game parameters on each access, so price changes apply without a reopen.
    /// </summary>
    protected int _fuHuoDiamond
    {
        get
        {
            return GameSystem.Instance.ResourseManager.GetGameParamIntValue("alive_diamond");
        }
    }

    #region
    /// <summary>
    /// 初始化Window
    /// </summary>
    public virtual void InitUI()
    {
    }
    #endregion

    #region public virtual void OpenWindow()
    /// <summary>
    /// 打开记录窗口
    /// </summary>
    public virtual void OpenWindow()
    {
    }
    #endregion

    #region public virtual void CloseWindow()
    public virtual void CloseWindow()
    {
    }
    #endregion

    #region public virtual void ReciveRecordData(IScRecordAgreement data)
    /// <summary>
    /// 排行榜数据绑定
    /// </summary>
    /// <param name="data"></param>
    public virtual void ReciveRecordData(IScRecordAgreement data)
    {
    }
    #endregion

    #region public virtual void ReciveRecordDeath(IScRecordAgreement death)
    /// <summary>
    /// 死亡记录绑定
    /// </summary>
    /// <param name="death"></param>
    public virtual void ReciveRecordDeath(IScRecordAgreement death)
    {

    }
    #endregion

    #region public virtual void ReciveRecordAwards(IScRecordAgreement awards)
    /// <summary>
    /// 战斗结束记录绑定
    /// </summary>
    /// <param name="awards"></param>
    public virtual void ReciveRecordAwards(IScRecordAgreement awards)
    {
    }
    #endregion

    #region 当前用户死亡
    public virtual void OnCurrentUserDeath()
    {
    }
    #endregion

    #region 他人复活
    public virtual void OnUserRelive(UserBattleBaseInfo reliveUser)
    {
    }
    #endregion




    #region public virtual DateTime GetCanReliveLocalTime()
    public virtual DateTime GetCanReliveLocalTime()
    {
        // alive_time is treated as milliseconds, e.g. 5000 means a revive 5 s from now.
        return DateTime.Now.AddMilliseconds(GameSystem.Instance.ResourseManager.GetGameParamFloatValue("alive_time"));
    }
    #endregion

    #region 战斗记录窗口状态
    /// <summary>
    /// 战斗记录窗口状态
    /// </summary>
    public OpenRecordState RecordState { get; set; }
    #endregion

    #region public void ClearRecordGrid(UIGrid grid)
    /// <summary>
    /// 清除
    /// </summary>
    /// <param name="grid"></param>
    public void ClearRecordGrid(UIGrid grid)
    {
        grid.ClearChilddren();
    }
    #endregion

    #region 获取地图数据
    /// <summary>
    /// 获取地图数据
    /// </summary>
    /// <returns></returns>
    public t_map_templete GetMapTemplet()
    {
        // Returns null when no map template matches the current MapID.
        return GameSystem.Instance.ResourseManager.BaseData.t_map_templete_List.Find(p => p.id == GameSystem.Instance.CurGameLevelInfo.MapID);
    }
    #endregion



}
