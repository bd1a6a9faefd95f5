/*
 * Battle record window for ladder mode. Three server responses set RecordState. A battle rank
 * opens a scoreboard that can be dismissed; a death record opens it with a revive countdown; the
 * battle-end rank only stores the list, which OpenWindow draws when the state is Awards. Update
 * drives three timed behaviours from shared flags: the closing animation that flies the window to
 * the rank button, the death countdown that requests a relive when it expires, and the awards
 * countdown that continues automatically. RecordState decides which buttons OpenWindow shows and
 * what CloseWindow does.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using NetWork;

//天梯
public class TiantiRecordWindow : BaseRecord
{
    /// <summary>
    /// While true, Update counts down to _countdownTime and sends one relive request when the
    /// countdown runs out.
    /// </summary>
    public bool _isDeathCountdown;
    /// <summary>
    /// Set by CloseWindow in the Battle and Death states and cleared by closeWindowAnimation once
    /// the window reaches the rank button.
    /// </summary>
    private bool _isStartCloseWindowAnimation = false;
    /// <summary>
    /// Local time at which relive is allowed, filled by GetCanReliveLocalTime when a death record
    /// arrives.
    /// </summary>
    private DateTime _countdownTime;

    private Transform _tfWindowLadder; //窗口
    private UILabel _lblTitle;
    private UIGrid _gbOur;
    private UIGrid _gbEnemy;
    private UILabel _lblCountDown; //倒计时
    private UIButton _btnWatch; //观看
    private UIButton _btnFuhuo; //复活
    private UILabel _lblFiHuoCount; //可复活次数
    private UIButton _btnContinue; //继续

    /// <summary>
    /// Stored by ReciveRecordAwards and drawn only when OpenWindow runs in the Awards state.
    /// </summary>
    private List<RecordItemInfo> endRecordItemInfoList;

    /// <summary>
    /// Loaded from the "ladder_life_times" parameter in InitUI and lowered by one on each death of
    /// the current user, never below zero.
    /// </summary>
    private int _remainLifeCount;

    private bool _isAwardFillData = true;

    //复活次数
    public int RemainLifeCount
    {
        get { return _remainLifeCount; }
    }
    
    /// <summary>
    /// Must run before any other member is used, because it resolves every widget reference the
    /// window works with.
    /// </summary>
    public override void InitUI()
    {
        //获取游锏 
        _remainLifeCount = GameSystem.Instance.ResourseManager.GetGameParamIntValue("ladder_life_times");

        // The shared record prefab holds one sub-window per mode; the other modes' sub-windows are
        // hidden so that only the ladder one shows.
        base.transform.Find("WindowDuoQi").gameObject.SetActive(false);
        base.transform.Find("WindowZiYouHunZhan").gameObject.SetActive(false);
        base.transform.Find("WindowShaLU").gameObject.SetActive(false);
        _tfWindowLadder = base.transform.Find("WindowLadder");
        _tfWindowLadder.gameObject.SetActive(true);

        _lblTitle = _tfWindowLadder.Find("lblTitle").GetComponent<UILabel>();
        _lblTitle.gameObject.SetActive(true);

        _gbOur = _tfWindowLadder.Find("GridBlue").GetComponent<UIGrid>();
        _gbOur.gameObject.SetActive(true);

        _gbEnemy = _tfWindowLadder.Find("GridRed").GetComponent<UIGrid>();
        _gbEnemy.gameObject.SetActive(true);

        _lblCountDown = _tfWindowLadder.Find("LabelCountDown").GetComponent<UILabel>();
        _lblCountDown.gameObject.SetActive(false);

        _btnWatch = _tfWindowLadder.Find("BtnWatch").GetComponent<UIButton>();
        _btnWatch.gameObject.SetActive(false);

        _btnFuhuo = _tfWindowLadder.Find("BtnFuHuo").GetComponent<UIButton>();
        _lblFiHuoCount = _btnFuhuo.transform.Find("Label").GetComponent<UILabel>();
        _btnFuhuo.gameObject.SetActive(false);

        _btnContinue = _tfWindowLadder.Find("BtnContinue").GetComponent<UIButton>();
        _lblContinueCountdown = _btnContinue.transform.Find("Label").GetComponent<UILabel>();
        
        _lblTitle.text = GetMapTemplet().map_name.Translate();

        // EventDelegate.Set replaces any existing handlers, so Watch starts spectating and
        // Continue closes the window.
        EventDelegate.Set(_btnWatch.onClick, BeginSpectatorMode);//观看
        EventDelegate.Set(_btnContinue.onClick, CloseWindow);    //关闭     
    }

    public override void OpenWindow()
    {
        switch (RecordState)
        {
            case OpenRecordState.Battle:
                _lblCountDown.gameObject.SetActive(false);
                _btnFuhuo.gameObject.SetActive(false);
                _btnWatch.gameObject.SetActive(false);
                _btnContinue.gameObject.SetActive(true);
                break;
            case OpenRecordState.Death:
                //倒计时
                _lblCountDown.gameObject.SetActive(true);
                //复活
                _lblFiHuoCount.text = String.Format("LadderRemainRevive".Translate(), _remainLifeCount);
                _btnFuhuo.gameObject.SetActive(true);

                _btnWatch.gameObject.SetActive(false);
                _btnContinue.gameObject.SetActive(false);

                // With no lives left, the countdown label and revive button are hidden and the
                // watch button is shown in their place.
                if (_remainLifeCount <= 0)
                {
                    _lblCountDown.gameObject.SetActive(false);
                    _btnWatch.gameObject.SetActive(true);
                    _btnFuhuo.gameObject.SetActive(false);
                }

                break;
            case OpenRecordState.Awards:
                _lblCountDown.gameObject.SetActive(false);

                _btnFuhuo.gameObject.SetActive(false);
                _btnWatch.gameObject.SetActive(false);
                _btnContinue.gameObject.SetActive(true);

                // Draws the rank list stored by ReciveRecordAwards, using the current level's
                // match mode.
                fillRecordItem(GameSystem.Instance.CurGameLevelInfo.MatchMode, endRecordItemInfoList);

                // If the awards window has a pending close callback, a three-second auto-continue
                // starts, which Update shows on the Continue label.
                if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack != null)
                {
                    _isBattleEndShowWindow = true;
                    _recordWindowShowCountdown = DateTime.Now.AddSeconds(3);
                }
                
                break;
        }

        // The closing animation changes scale and position, so both are restored before the window
        // is shown again.
        _isStartCloseWindowAnimation = false;
        gameObject.SetActive(true);
        _tfWindowLadder.localScale = new Vector3(1, 1, 1);
        _tfWindowLadder.localPosition = new Vector3(0, 0, 0);
    }
    
    /// <summary>
    /// In Battle and Death the state returns to None and the window stays active until the
    /// animation ends. In Awards the state is kept, any pending callback is run once and cleared,
    /// and the window is hidden at once.
    /// </summary>
    public override void CloseWindow()
    {
        switch (RecordState)
        {
            case OpenRecordState.Battle:
                RecordState = OpenRecordState.None;
                _isStartCloseWindowAnimation = true;
                break;
            case OpenRecordState.Death:               
                RecordState = OpenRecordState.None;
                _isStartCloseWindowAnimation = true;
                break;
            case OpenRecordState.Awards:
                //显示下个窗口
                RecordState = OpenRecordState.Awards;

                if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack != null)
                {
                    // Clearing the flag first stops Update from also firing the callback through
                    // the auto-continue timer.
                    _isBattleEndShowWindow = false;
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack();
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack = null;

                    _lblContinueCountdown.text = "Label_Continue".Translate();
                }
                gameObject.SetActive(false);
                break;
        }

    }

    //关闭窗口动画
    private void closeWindowAnimation()
    {
        Transform closeTran = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ViewingRankBtn.transform;

        // Scale on x and y grows by deltaTime times the speed each frame; at a speed of 2 and a
        // 0.02 s frame, each axis gains 0.04.
        _tfWindowLadder.localScale += new Vector3(Time.deltaTime * AnimationSuoFangSpeed, Time.deltaTime * AnimationSuoFangSpeed, 0);
        // MoveTowards moves at most deltaTime times the speed per frame and never overshoots the
        // target.
        _tfWindowLadder.position = Vector3.MoveTowards(_tfWindowLadder.position, closeTran.position, Time.deltaTime * AnimationYiDoongSpeed);

        // The window hides once it is within CloseDistance of the rank button.
        if (Vector3.Distance(_tfWindowLadder.position, closeTran.position) <= CloseDistance)
        {
            _isStartCloseWindowAnimation = false;
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (_isStartCloseWindowAnimation)
        {
            closeWindowAnimation();
        }

        if (_isDeathCountdown)
        {
            // The extra second makes the label read from the remaining whole seconds down to 1.
            // With relive at 10:00:05 and the time now 10:00:01.3, the difference is 4.7 s and the
            // label shows 4; after 10:00:05 the difference drops below 1 s and the relive is sent.
            TimeSpan deltaTime = _countdownTime.AddSeconds(1) - DateTime.Now;

            if (deltaTime.TotalSeconds >= 1)
            {
                _lblCountDown.text = deltaTime.Seconds.ToString();
            }
            else
            {
                // The flag is cleared before the request, so only one relive request and one
                // free-relive analytics event are sent per countdown.
                _isDeathCountdown = false;
                GameSystem.Instance.NetworkProxy.RequestRelive(false);

                //数据统计日志
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.ReliveInBattle,TalkDataEventOperation.Relive_Type, TalkDataEventOperation.Relive_Free.ToString());
            }
        }

        if (_isBattleEndShowWindow)
        {
            // Same timing as the death countdown: starting from Now plus 3 s, the label shows (3),
            // (2) and (1), then the callback fires.
            TimeSpan deltaTime = _recordWindowShowCountdown.AddSeconds(1) - DateTime.Now;
            if (deltaTime.TotalSeconds >= 1)
            {
                _lblContinueCountdown.text = "Label_Continue".Translate() + string.Format("（{0}）", deltaTime.Seconds);
            }
            else
            {
                _isBattleEndShowWindow = false;
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack();
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack = null;

                _lblContinueCountdown.text = "Label_Continue".Translate();
                // The callback is already null here, so CloseWindow in the Awards state just hides
                // the window.
                CloseWindow();
            }
        }
    }
    
    /// <summary>
    /// Both grids are cleared, and each record goes to our grid or the enemy grid by comparing its
    /// PlayerDuiWu with the current player's record. Each side is numbered from 1 in list order.
    /// Records with no matching fighter in AllFighters get no row and take no number.
    /// </summary>
    private void fillRecordItem(MatchMode matchMode, List<RecordItemInfo> recordList)
    {
        ClearRecordGrid(_gbOur);
        ClearRecordGrid(_gbEnemy);

        int ourIndex = 1;
        int enemyIndex = 1;

        //当前玩家
        RecordItemInfo thisRecordInfo = recordList.Find(p => p.UID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);

        UnityEngine.Object recordPrefab = transform.GetGameParam("BattleRankItem");

        for (int index = 0; index < recordList.Count; index++)
        {
            var item = recordList[index];

            FighterStatus curFighterStatus = GameSystem.Instance.CurGameLevelInfo.AllFighters.Find(p => p.UserID == item.UID);

            if (curFighterStatus != null)
            {
                GameObject recordObj = Instantiate(recordPrefab) as GameObject;

                if (item.PlayerDuiWu == thisRecordInfo.PlayerDuiWu)
                {
                    setParent(recordObj.transform, _gbOur.transform);//加入我方排序列表

                    RecordItem recordItem = recordObj.AddComponent<RecordItem>();
                    recordItem.InitUI();
                    recordItem.ItemData = item;
                    // With records A on team 1, B on team 2 and C on team 1, and the player on
                    // team 1, A is ranked 1 and C is ranked 2 in green, while B is ranked 1 in
                    // red.
                    recordItem.InitData(ourIndex.ToString(), ColorSetting.TeamGreen);

                    if (item.UID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                    {
                        // Enabling the row's own sprite highlights the current player's line.
                        recordItem.GetComponent<UISprite>().enabled = true;
                    }

                    ++ourIndex;
                }
                else
                {
                    setParent(recordObj.transform, _gbEnemy.transform);//加入敌方排序列表

                    RecordItem recordItem = recordObj.AddComponent<RecordItem>();
                    recordItem.InitUI();
                    recordItem.ItemData = item;
                    recordItem.InitData(enemyIndex.ToString(), ColorSetting.EnemyRed);
                    ++enemyIndex;
                }
            }
        }

        // The grids are repositioned now and again after 0.02 s; before the second pass each grid
        // is switched off and on.
        GameSystem.Instance.GameBaseController.WaitCallBack(0.02f, () =>   //延迟执行
        {
            _gbOur.gameObject.SetActive(false);
            _gbOur.gameObject.SetActive(true);
            _gbEnemy.gameObject.SetActive(false);
            _gbEnemy.gameObject.SetActive(true);

            _gbOur.BeginReposition();
            _gbEnemy.BeginReposition();
        });

        _gbOur.BeginReposition();
        _gbEnemy.BeginReposition();
    }

    private void setParent(Transform sunObj, Transform parentObj)
    {
        // Reparents a row, then resets its local transform so it starts at the grid origin with
        // unit scale.
        sunObj.transform.parent = parentObj.transform;
        sunObj.transform.localPosition = Vector3.zero;
        sunObj.transform.localRotation = Quaternion.identity;
        sunObj.transform.localScale = Vector3.one;
    }

    //显示战斗记录
    public override void ReciveRecordData(IScRecordAgreement data)
    {
        // A direct cast, so a response of any other type throws InvalidCastException.
        ScGetBattleRank sc = (ScGetBattleRank)data;
        if (sc.IsSuccess)
        {
            // The state is set before OpenWindow, so the Battle button layout applies.
            RecordState = OpenRecordState.Battle;
            OpenWindow();

            fillRecordItem(sc.MatchMode, sc.RankList);
        }
        else
        {
            Logger.LogError("get record data fiald!");
        }
    }

    //获取可以复活的本地时间
    public override DateTime GetCanReliveLocalTime()
    {
        // The "alive_time_ladder" parameter is added to the current time as milliseconds.
        return DateTime.Now.AddMilliseconds(GameSystem.Instance.ResourseManager.GetGameParamFloatValue("alive_time_ladder"));
    }

    //接收死亡记录
    public override void ReciveRecordDeath(IScRecordAgreement death)
    {
        ScDeathShowRecordWindow sc = (ScDeathShowRecordWindow)death;
        if (sc.IsSuccess)
        {
            RecordState = OpenRecordState.Death;

            // The countdown target is set before OpenWindow and before the flag is read by Update.
            _countdownTime = GetCanReliveLocalTime();

            //倒计时
            _lblCountDown.gameObject.SetActive(true);
            _isDeathCountdown = true;

            OpenWindow();
            //设置数据
            fillRecordItem(sc.MatchMode, sc.RecordItemInfoList);
        }
        else
        {
            Logger.LogError("get death record data fiald!");
        }
    }

    //战斗奖励记录
    public override void ReciveRecordAwards(IScRecordAgreement awards)
    {
        ScBattleEndRank sc = (ScBattleEndRank)awards;

        // The death countdown stops even if the response failed. On success the window is not
        // opened here; the state only switches to Awards, so the next OpenWindow draws the stored
        // list.
        _isDeathCountdown = false;
        if (sc.IsSuccess)
        {
            endRecordItemInfoList = sc.RankList;
            RecordState = OpenRecordState.Awards;
        }
        else
        {
            Logger.LogError("get awards record data fiald!");
        }
    }

    public void BeginSpectatorMode()
    {
        GameSystem.Instance.CurGameLevelInfo.SpectatorManager.BeginSpectatorMode();
        // In the Death state this resets the state to None and plays the closing animation.
        CloseWindow();
    }

    /*****************************************      实现 IRecordWindow   *******************************************************/

    public override void OnCurrentUserDeath()
    {
        // The check keeps the remaining count at zero or above.
        if (RemainLifeCount > 0)
        {
            --_remainLifeCount;
        }
    }
 
    public override void OnUserRelive(UserBattleBaseInfo reliveUser)
    {
        // Only the current player's own relive closes the window; relives of other fighters are
        // ignored.
        if (reliveUser.FighterStatus.IsCurrentPlayer)
        {
            CloseWindow();
        }
    }
}
