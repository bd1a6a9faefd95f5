/*
 * Drives the flag-mode scoreboard through three states that server replies set: Battle for a
 * mid-match view, Death for a revive prompt with a countdown, and Awards for the end-of-match
 * list. Each Recive method casts its reply and sets RecordState, OpenWindow lays out the buttons
 * for that state, and fillRecordItem splits rows into a friendly grid and an enemy grid. Update
 * runs three per-frame jobs off shared flags: the fly-out close animation, the death countdown
 * that ends in a leave request, and a three-second auto-close after the match that invokes the
 * awards window's CloseWindowBack once.
 */
using System.Collections.Generic;
using UnityEngine;
using NetWork;

/// <summary>
/// 战绩界面:夺旗
/// </summary>
public class DuoQiRecordWindow : BaseRecord
{
    /// <summary>
    /// Lets the Awards view build its rows only on its first opening; nothing in this class sets it
    /// back to true, so later openings keep the rows already in the grids.
    /// </summary>
    private bool _isAwardFillData = true;

    //结算数据
    private List<RecordItemInfo> endRecordItemInfoList;

    /// <summary>
    /// Must run before OpenWindow or any Recive method, which all use these fields. Only the
    /// flag-mode sub-window is shown; the other two are hidden.
    /// </summary>
    public override void InitUI()
    {
        _windowDuoQi = transform.Find("WindowDuoQi");
        _windowZiYouHunZhan = transform.Find("WindowZiYouHunZhan");
        _windowShaLu = transform.Find("WindowShaLU");
        _windowDuoQi.gameObject.SetActive(true);
        _windowShaLu.gameObject.SetActive(false);
        _windowZiYouHunZhan.gameObject.SetActive(false);

        _lblBattleModel = _windowDuoQi.Find("LabelTitleMode").GetComponent<UILabel>();

        _btnContinue = _windowDuoQi.Find("BtnContinue").GetComponent<UIButton>();
        _lblContinueCountdown  = _btnContinue.transform.Find("Label").GetComponent<UILabel>();

        _btnFuHuoBuyDiamond = _windowDuoQi.Find("BtnRevive").GetComponent<UIButton>();
        _lblDiamod = _btnFuHuoBuyDiamond.transform.Find("LabelDiamond").GetComponent<UILabel>();
        _lblDiamod.text = _fuHuoDiamond.ToString();

        _btnLiJiFuHuo = _windowDuoQi.Find("BtnReviveImmediately").GetComponent<UIButton>();
        // This label is looked up under the diamond revive button, and the Death layout toggles it
        // together with the price.
        _lblReviveImmediately = _btnFuHuoBuyDiamond.transform.Find("Label").GetComponent<UILabel>();

        _gridBlue = _windowDuoQi.Find("GridBlue").GetComponent<UIGrid>();
        _gridRed = _windowDuoQi.Find("GridRed").GetComponent<UIGrid>();

        _lblCountDown = _windowDuoQi.Find("LabelCountDown").GetComponent<UILabel>();
        _lblCountDown.gameObject.SetActive(false);

        _lblDiamodNotEnough = _btnFuHuoBuyDiamond.transform.Find("LabelNotEnough").GetComponent<UILabel>();
        _lblDiamodNotEnough.text = Extensions.Translate("label_Diamond_NotEnough");
        _lblDiamodNotEnough.gameObject.SetActive(false);

        _spReviveFg = _btnFuHuoBuyDiamond.transform.Find("Fg").GetComponent<UISprite>();
        _lblBattleModel.text = Extensions.Translate(GetMapTemplet().map_name);

        // Continue only calls CloseWindow, whose effect depends on RecordState.
        EventDelegate.Set(_btnContinue.onClick,  CloseWindow);
        EventDelegate.Set(_btnFuHuoBuyDiamond.onClick, () =>
        {
            // Diamonds are checked again at click time, so a tap with too few does nothing. The
            // countdown is stopped before the request so Update cannot also send a leave request
            // for the same death.
            if (GameSystem.Instance.PlayerInfo.Diamond >= _fuHuoDiamond)
            {
                IsDeathCountdown = false;
                _lblCountDown.gameObject.SetActive(false);
                //请求回血复活
                GameSystem.Instance.NetworkProxy.RequestRelive(true);
                //记录复活日志
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.ReliveInBattle, new object[]
                {
                    TalkDataEventOperation.Relive_Type, TalkDataEventOperation.Relive_CostDiamonds.ToString(),
                    TalkDataEventOperation.Num, _fuHuoDiamond
                });
            }
        });

        //免费复活
        EventDelegate.Set(_btnLiJiFuHuo.onClick, () =>
        {
            // One free charge is taken from the local count before the request; at zero charges
            // the tap is ignored.
            if (GameSystem.Instance.PlayerInfo.FreeResurrectionNum > 0)
            {
                IsDeathCountdown = false;
                _lblCountDown.gameObject.SetActive(false);
                GameSystem.Instance.PlayerInfo.FreeResurrectionNum--;
                GameSystem.Instance.NetworkProxy.RequestRelive(true);
                //记录复活日志
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.ReliveInBattle,
                    new object[]
                    {
                        TalkDataEventOperation.Relive_Type, TalkDataEventOperation.Relive_Free.ToString()
                    });
            }
        });
    }

    /// <summary>
    /// 打开战绩界面
    /// </summary>
    public override void OpenWindow()
    {
        // Clearing isClosing halts a running fly-out, and the scale and position reset undo what
        // closeWindowAnimation left behind.
        isClosing = false;
        gameObject.SetActive(true);
        _windowDuoQi.localScale = new Vector3(1f, 1f, 1f);
        _windowDuoQi.localPosition = new Vector3(0f, 0f, 0f);

        switch (RecordState)
        {
            case OpenRecordState.Battle:
                _lblCountDown.gameObject.SetActive(false);
                _btnContinue.gameObject.SetActive(true);
                _btnFuHuoBuyDiamond.gameObject.SetActive(false);
                _btnLiJiFuHuo.gameObject.SetActive(false);
                _lblContinueCountdown.text = Extensions.Translate ("Label_Continue");
                break;
            case OpenRecordState.Death:
                // The countdown label is left alone here because ReciveRecordDeath turns it on
                // before calling OpenWindow. Every widget is first set back to the affordable
                // look, since an earlier opening may have greyed it.
                _btnContinue.gameObject.SetActive(false);
                _btnFuHuoBuyDiamond.gameObject.SetActive(true);
                _btnLiJiFuHuo.gameObject.SetActive(false);
                _lblDiamod.gameObject.SetActive(true);
                _lblReviveImmediately.gameObject.SetActive(true);
                _btnFuHuoBuyDiamond.enabled = true;
                _spReviveFg.color = Color.white;
                _lblDiamodNotEnough.gameObject.SetActive(false);

                // Example: with a price of 10 and 7 diamonds, the price and the revive label hide,
                // the button stops taking clicks and turns grey, and the not-enough text shows.
                if (GameSystem.Instance.PlayerInfo.Diamond < _fuHuoDiamond)
                {
                    _lblDiamod.gameObject.SetActive(false);
                    _btnFuHuoBuyDiamond.enabled = false;
                    _spReviveFg.color = Color.grey;
                    _lblDiamodNotEnough.gameObject.SetActive(true);
                    _lblReviveImmediately.gameObject.SetActive(false);
                }
                break;
            case OpenRecordState.Awards:
                _lblCountDown.gameObject.SetActive(false);
                _btnContinue.gameObject.SetActive(true);
                _btnFuHuoBuyDiamond.gameObject.SetActive(false);
                _btnLiJiFuHuo.gameObject.SetActive(false);
                // Rows come from the list that ReciveRecordAwards stored, so that call must come
                // first.
                if (_isAwardFillData)
                {
                    _isAwardFillData = false;
                    fillRecordItem(GameSystem.Instance.CurGameLevelInfo.MatchMode, endRecordItemInfoList);
                }
                // Auto-close is armed only when the awards window has a pending callback; the
                // deadline is three seconds from now and Update counts it down.
                if (null != GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack)
                {
                    _isBattleEndShowWindow = true;
                    _recordWindowShowCountdown = System.DateTime.Now.AddSeconds(3);
                }
                break;
        }
    }

    public override void CloseWindow()
    {
        // Battle and Death go to None and start the fly-out that Update plays. Awards keeps its
        // state, runs any pending callback, and hides at once. With state None, nothing happens,
        // so a second press during the fly-out has no effect.
        switch (RecordState)
        {
            case OpenRecordState.Battle:
                RecordState = OpenRecordState.None;
                isClosing = true;
                break;
            case OpenRecordState.Death:
                RecordState = OpenRecordState.None;
                isClosing = true;
                break;
            case OpenRecordState.Awards:
                RecordState = OpenRecordState.Awards;
                if (null != GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack)
                {
                    _isBattleEndShowWindow = false;
                    // Clearing the callback right after invoking it stops Update's auto-close and
                    // a later Continue press from running it a second time.
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack();
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack = null;
                    _lblContinueCountdown.text = Extensions.Translate("Label_Continue");
                }
                gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Called each frame while isClosing is set. Each frame it grows the x and y scale by deltaTime
    /// times AnimationSuoFangSpeed and moves toward the ranking button by at most deltaTime times
    /// AnimationYiDoongSpeed. It deactivates the window once it is within CloseDistance.
    /// </summary>
    private void closeWindowAnimation()
    {
        Transform endPosition = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ViewingRankBtn.transform;
        _windowDuoQi.localScale += new Vector3(Time.deltaTime * AnimationSuoFangSpeed, Time.deltaTime * AnimationSuoFangSpeed, 0f);
        _windowDuoQi.position = Vector3.MoveTowards(_windowDuoQi.position, endPosition.position, Time.deltaTime * AnimationYiDoongSpeed);
        if (Vector3.Distance(_windowDuoQi.position, endPosition.position) <= CloseDistance)
        {
            isClosing = false;
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (isClosing)
        {
            closeWindowAnimation();
        }

        if (IsDeathCountdown)
        {
            // The added second makes the label count down to 1 and lets the countdown expire at
            // _lastSecondTime itself. Example: if _lastSecondTime is five seconds ahead, tempTime
            // starts just under 6, so the label reads 5, 4, 3, 2, 1 before the else branch runs.
            System.TimeSpan tempTime = _lastSecondTime.AddSeconds(1) - System.DateTime.Now;
            if (tempTime.TotalSeconds >= 1)
            {
                _lblCountDown.text = tempTime.Seconds.ToString();
            }
            else
            {
                // Cleared first so the leave request and its log event go out once per countdown.
                IsDeathCountdown = false;
                //玩家离开战场
                GameSystem.Instance.NetworkProxy.RequestRelive(false);
                //记录复活日志
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.ReliveInBattle,
                    new object[]
                    {
                        TalkDataEventOperation.Relive_Type, TalkDataEventOperation.Relive_Free.ToString()
                    });
            }
        }

        if (_isBattleEndShowWindow)
        {
            // Uses the same one-second offset, so the three-second deadline shows 3, 2 and 1 in
            // brackets after the Continue text.
            System.TimeSpan tempTime = _recordWindowShowCountdown.AddSeconds(1) - System.DateTime.Now;
            if (tempTime.TotalSeconds >= 1)
            {
                _lblContinueCountdown.text = Extensions.Translate("Label_Continue") + string.Format("（{0}）", tempTime.Seconds);
            }
            else
            {
                // Because the callback is invoked and cleared here, CloseWindow then finds it null
                // and only hides the window.
                _isBattleEndShowWindow = false;
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack();
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack = null;
                _lblContinueCountdown.text = Extensions.Translate("Label_Continue");
                CloseWindow();
            }
        }
    }

    /// <summary>
    /// 填充战绩数据
    /// </summary>
    /// <param name="recordList"></param>
    private void fillRecordItem(MatchMode matchMode, List<RecordItemInfo> recordList)
    {
        // Both grids are emptied first, so each call rebuilds the whole list. Teams are judged
        // against the local player's own entry, so that entry is expected in recordList.
        ClearRecordGrid(_gridBlue);
        ClearRecordGrid(_gridRed);
        // Ranks count from 1 separately per grid, in list order, and only for rows shown. Example:
        // A and the local player on one team, B on the other, then C on the local team give blue
        // ranks A 1, local 2, C 3 and red rank B 1.
        int blueItemIndex = 1;
        int redItemIndex = 1;
        var currentRecordItemInfo = recordList.Find(p => p.UID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);

        var curGameParam = Extensions.GetGameParam(transform, "BattleDefendGloryRankItem");

        foreach (var item in recordList)
        {
            var recordItemInfo = GameSystem.Instance.CurGameLevelInfo.AllFighters.Find(p => p.UserID == item.UID);
            // Entries whose UID matches no fighter in AllFighters are skipped and take no rank.
            if (null != recordItemInfo)
            {
                var obj = Instantiate(curGameParam) as GameObject;
                if (item.PlayerDuiWu == currentRecordItemInfo.PlayerDuiWu)
                {
                    setParent(obj.transform, _gridBlue.transform);
                    var RecordItem = obj.AddComponent<RecordItem>();
                    RecordItem.InitUI();
                    RecordItem.ItemData = item;
                    RecordItem.InitData(blueItemIndex.ToString(), Color.green);
                    // Enabling the row's own UISprite marks the local player's row.
                    if (item.UID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                    {
                        RecordItem.GetComponent<UISprite>().enabled = true;
                    }
                    blueItemIndex++;
                }
                else
                {
                    setParent(obj.transform, _gridRed.transform);
                    var RecordItem = obj.AddComponent<RecordItem>();
                    RecordItem.InitUI();
                    RecordItem.ItemData = item;
                    RecordItem.InitData(redItemIndex.ToString(), Color.red);
                    redItemIndex++;
                }
            }
        }
        // Layout starts after every row is parented, so it includes all the new rows.
        Extensions.BeginReposition(_gridBlue, null);
        Extensions.BeginReposition(_gridRed, null);
    }

    /// <summary>
    /// Resets the local transform after reparenting, so the clone sits at the grid origin with unit
    /// scale and no rotation before the grid positions it.
    /// </summary>
    private void setParent(Transform sunObj, Transform parentObj)
    {
        sunObj.transform.parent = parentObj.transform;
        sunObj.transform.localPosition = Vector3.zero;
        sunObj.transform.localRotation = Quaternion.identity;
        sunObj.transform.localScale = Vector3.one;
    }

    public override void ReciveRecordData(IScRecordAgreement data)
    {
        // A reply of another type makes this cast throw. State is set before OpenWindow because
        // OpenWindow picks the button layout from it.
        var recordData = (ScGetBattleRank)data;
        if (recordData.IsSuccess)
        {
            RecordState = OpenRecordState.Battle;
            OpenWindow();
            fillRecordItem(recordData.MatchMode, recordData.RankList);
        }
        else
        {
            Logger.LogError("get record data failed!");
        }
    }

    public override void ReciveRecordDeath(IScRecordAgreement death)
    {
        var recordData = (ScDeathShowRecordWindow)death;
        if (recordData.IsSuccess)
        {
            RecordState = OpenRecordState.Death;
            // The deadline comes from GetCanReliveLocalTime. The label is shown before OpenWindow,
            // whose Death layout does not touch it.
            _lastSecondTime = GetCanReliveLocalTime();
            _lblCountDown.gameObject.SetActive(true);
            IsDeathCountdown = true;
            OpenWindow();
            fillRecordItem(recordData.MatchMode, recordData.RecordItemInfoList);
        }
        else
        {
            Logger.LogError("get death record data failed!");
        }
    }

    public override void ReciveRecordAwards(IScRecordAgreement awards)
    {
        var recordData = (ScBattleEndRank)awards;
        // The death countdown stops even on failure. On success the list and state are only
        // stored; nothing opens here, and a later OpenWindow builds the rows.
        IsDeathCountdown = false;
        if (recordData.IsSuccess)
        {
            endRecordItemInfoList = recordData.RankList;
            RecordState = OpenRecordState.Awards;
        }
        else
        {
            Logger.LogError("get awards record data failed!");
        }
    }

    /// <summary>
    /// 当前战场玩家复活
    /// </summary>
    /// <param name="reliveUser"></param>
    public override void OnUserRelive(UserBattleBaseInfo reliveUser)
    {
        // Only the local player's revive closes the window; other players' revives are ignored.
        if (reliveUser.FighterStatus.IsCurrentPlayer)
        {
            CloseWindow();
        }
    }
}
