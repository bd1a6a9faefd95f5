/*
 * Drives the free-for-all scoreboard with a single grid. Server replies set RecordState to Battle,
 * Death or Awards, OpenWindow lays out buttons for that state, and fillRecordItem lists every
 * shown fighter in one ranked column. Update plays the fly-out close and runs the death countdown
 * that ends in a leave request. It also counts down a three-second auto-close after the match that
 * fires the awards window's CloseWindowBack once. Callers clear the grid themselves before each
 * fillRecordItem call, because that method only appends rows.
 */
using System.Collections.Generic;
using UnityEngine;
using NetWork;

/// <summary>
/// 战绩界面:自由混战
/// </summary>
public class FreedomRecordWindow : BaseRecord
{
    /// <summary>
    /// True until the first Awards opening builds the rows; nothing in this class sets it back.
    /// </summary>
    private bool _isAwardFillData = true;

    //结算数据
    private List<RecordItemInfo> endRecordItemInfoList;

    /// <summary>
    /// Binds widgets under the free-for-all sub-window, hides the other two, and wires the buttons.
    /// This must run before OpenWindow and the Recive methods.
    /// </summary>
    public override void InitUI()
    {
        _windowDuoQi = transform.Find("WindowDuoQi");
        _windowZiYouHunZhan = transform.Find("WindowZiYouHunZhan");
        _windowShaLu = transform.Find("WindowShaLU");
        _windowDuoQi.gameObject.SetActive(false);
        _windowShaLu.gameObject.SetActive(false);
        _windowZiYouHunZhan.gameObject.SetActive(true);

        _lblBattleModel = _windowZiYouHunZhan.Find("LabelTitleMode").GetComponent<UILabel>();

        _btnContinue = _windowZiYouHunZhan.Find("BtnContinue").GetComponent<UIButton>();
        _lblContinueCountdown = _btnContinue.transform.Find("Label").GetComponent<UILabel>();

        _btnFuHuoBuyDiamond = _windowZiYouHunZhan.Find("BtnRevive").GetComponent<UIButton>();
        _lblDiamod = _btnFuHuoBuyDiamond.transform.Find("LabelDiamond").GetComponent<UILabel>();
        _lblDiamod.text = _fuHuoDiamond.ToString();

        _btnLiJiFuHuo = _windowZiYouHunZhan.Find("BtnReviveImmediately").GetComponent<UIButton>();
        _lblCountDown = _windowZiYouHunZhan.Find("LabelCountDown").GetComponent<UILabel>();
        _lblCountDown.gameObject.SetActive(false);

        // Only one grid is used; rows for every player go into the child named GridBlue.
        _recordGrid = _windowZiYouHunZhan.Find("GridBlue").GetComponent<UIGrid>();

        _lblDiamodNotEnough = _btnFuHuoBuyDiamond.transform.Find("LabelNotEnough").GetComponent<UILabel>();
        _lblDiamodNotEnough.text = Extensions.Translate("label_Diamond_NotEnough");
        _lblDiamodNotEnough.gameObject.SetActive(false);

        _spReviveFg = _btnFuHuoBuyDiamond.transform.Find("Fg").GetComponent<UISprite>();

        _lblBattleModel.text = Extensions.Translate(GetMapTemplet().map_name);

        EventDelegate.Set(_btnContinue.onClick, CloseWindow);

        //钻石复活
        EventDelegate.Set(_btnFuHuoBuyDiamond.onClick, () =>
        {
            // The tap repeats the diamond check, so with too few diamonds nothing is sent. The
            // countdown is stopped before the request so Update cannot also send a leave request.
            if (GameSystem.Instance.PlayerInfo.Diamond >= _fuHuoDiamond)
            {
                IsDeathCountdown = false;
                _lblCountDown.gameObject.SetActive(false);
                GameSystem.Instance.NetworkProxy.RequestRelive(true);
                //记录复活日志
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.ReliveInBattle,
                    new object[]
                    {
                        TalkDataEventOperation.Relive_Type, TalkDataEventOperation.Relive_CostDiamonds.ToString(),
                        TalkDataEventOperation.Num, _fuHuoDiamond
                    });
            }
        });

        //免费复活
        EventDelegate.Set(_btnLiJiFuHuo.onClick, () =>
        {
            // One free charge is taken from the local count before the request; at zero the tap is
            // ignored.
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

    public override void OpenWindow()
    {
        // Cancels any running fly-out and restores the scale and position that
        // closeWindowAnimation changed.
        isClosing = false;
        gameObject.SetActive(true);
        _windowZiYouHunZhan.localScale = new Vector3(1f, 1f, 1f);
        _windowZiYouHunZhan.localPosition = new Vector3(0f, 0f, 0f);

        switch (RecordState)
        {
            case OpenRecordState.Battle:
                _btnContinue.gameObject.SetActive(true);
                _btnFuHuoBuyDiamond.gameObject.SetActive(false);
                _btnLiJiFuHuo.gameObject.SetActive(false);
                _lblContinueCountdown.text = Extensions.Translate("Label_Continue");
                _lblCountDown.gameObject.SetActive(false);
                break;
            case OpenRecordState.Death:
                // The countdown label is left alone here; ReciveRecordDeath switches it on after
                // this call.
                _btnContinue.gameObject.SetActive(false);
                _btnFuHuoBuyDiamond.gameObject.SetActive(true);
                _btnLiJiFuHuo.gameObject.SetActive(false);
                _lblDiamod.gameObject.SetActive(true);
                _btnFuHuoBuyDiamond.enabled = true;
                _spReviveFg.color = Color.white;
                _lblDiamodNotEnough.gameObject.SetActive(false);
                // Example: with 5 diamonds against a price of 8, the price hides, the button is
                // disabled and greyed, and the not-enough text shows. Each opening first restores
                // the normal look.
                if (GameSystem.Instance.PlayerInfo.Diamond < _fuHuoDiamond)
                {
                    _lblDiamod.gameObject.SetActive(false);
                    _btnFuHuoBuyDiamond.enabled = false;
                    _spReviveFg.color = Color.grey;
                    _lblDiamodNotEnough.gameObject.SetActive(true);
                }
                break;
            case OpenRecordState.Awards:
                _lblCountDown.gameObject.SetActive(false);
                _btnContinue.gameObject.SetActive(true);
                _btnFuHuoBuyDiamond.gameObject.SetActive(false);
                _btnLiJiFuHuo.gameObject.SetActive(false);
                // Built once from the list ReciveRecordAwards stored; the grid is cleared first
                // since fillRecordItem only appends.
                if (_isAwardFillData)
                {
                    _isAwardFillData = false;
                    ClearRecordGrid(_recordGrid);
                    fillRecordItem(endRecordItemInfoList);
                }
                // Arms a three-second auto-close only when the awards window has a pending
                // callback.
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
        // Battle and Death go to None and start the animated close. Awards stays Awards, fires and
        // clears any pending callback so it runs once, and hides immediately. No branch handles
        // None, so a second Continue press during the fly-out does nothing.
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
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack();
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack = null;
                    _lblContinueCountdown.text = Extensions.Translate("Label_Continue");
                }
                gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Called each frame while isClosing is set. It grows the x and y scale by deltaTime times
    /// AnimationSuoFangSpeed and steps toward the ranking button by at most deltaTime times
    /// AnimationYiDoongSpeed. It hides the object once within CloseDistance.
    /// </summary>
    private void closeWindowAnimation()
    {
        Transform endPosition = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ViewingRankBtn.transform;
        _windowZiYouHunZhan.localScale += new Vector3(Time.deltaTime * AnimationSuoFangSpeed, Time.deltaTime * AnimationSuoFangSpeed, 0f);
        _windowZiYouHunZhan.position = Vector3.MoveTowards(_windowZiYouHunZhan.position, endPosition.position, Time.deltaTime * AnimationYiDoongSpeed);
        if (Vector3.Distance(_windowZiYouHunZhan.position, endPosition.position) <= CloseDistance)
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
            // The added second lets the label count down to 1 and expire at _lastSecondTime
            // itself. Example: with _lastSecondTime three seconds ahead, tempTime is just under 4,
            // so the label shows 3, then 2, then 1.
            System.TimeSpan tempTime = _lastSecondTime.AddSeconds(1) - System.DateTime.Now;
            if (tempTime.TotalSeconds >= 1)
            {
                _lblCountDown.text = tempTime.Seconds.ToString();
            }
            else
            {
                // Cleared before the request so leaving is sent only once.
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
            // The deadline is three seconds after the Awards opening. The Continue label shows 3,
            // 2 and 1 in brackets, then the callback fires and is cleared, and CloseWindow only
            // hides the window.
            System.TimeSpan tempTime = _recordWindowShowCountdown.AddSeconds(1) - System.DateTime.Now;
            if (tempTime.TotalSeconds >= 1)
            {
                _lblContinueCountdown.text = Extensions.Translate("Label_Continue") + string.Format("（{0}）", tempTime.Seconds);
            }
            else
            {
                _isBattleEndShowWindow = false;
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack();
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack = null;
                _lblContinueCountdown.text = Extensions.Translate("Label_Continue");
                CloseWindow();
            }
        }
    }


    public override void ReciveRecordData(IScRecordAgreement data)
    {
        // Any other reply type makes this cast throw. State is set before OpenWindow since
        // OpenWindow picks the layout from RecordState.
        var recordData = (ScGetBattleRank)data;
        if (recordData.IsSuccess)
        {
            RecordState = OpenRecordState.Battle;
            OpenWindow();
            // This clear is needed because fillRecordItem does not remove earlier rows.
            ClearRecordGrid(_recordGrid);
            fillRecordItem(recordData.RankList);
        }
        else
        {
            Logger.LogError("get record data fiald!");
        }
    }

    public override void ReciveRecordDeath(IScRecordAgreement death)
    {
        var recordData = (ScDeathShowRecordWindow)death;
        if (recordData.IsSuccess)
        {
            RecordState = OpenRecordState.Death;
            // The deadline comes from GetCanReliveLocalTime. The label and IsDeathCountdown are
            // switched on after OpenWindow, whose Death layout leaves both alone.
            _lastSecondTime = GetCanReliveLocalTime();
            OpenWindow();
            ClearRecordGrid(_recordGrid);
            fillRecordItem(recordData.RecordItemInfoList);
            _lblCountDown.gameObject.SetActive(true);
            IsDeathCountdown = true;
        }
        else
        {
            Logger.LogError("get death record data fiald!");
        }
    }

    /// <summary>
    /// 填充战绩数据
    /// </summary>
    /// <param name="recordList"></param>
    private void fillRecordItem(List<RecordItemInfo> recordList)
    {
        // Rank counts only rows that are shown: entries whose UID is not in AllFighters are
        // skipped without using a number. Example: list P, Q, R with Q not among the fighters
        // gives P rank 1 and R rank 2.
        int tempIndex = 1;

        var curGameParam = Extensions.GetGameParam(transform, "BattleDefendGloryRankItem");
        foreach (var item in recordList)
        {
            var recordItemInfo = GameSystem.Instance.CurGameLevelInfo.AllFighters.Find(p => p.UserID == item.UID);
            if (null != recordItemInfo)
            {
                var tempObj = Instantiate(curGameParam) as GameObject;
                // Parent first, then reset the local position, rotation and scale, so the clone
                // sits at the grid origin before the grid lays it out.
                tempObj.transform.parent = _recordGrid.transform;
                tempObj.transform.localPosition = Vector3.zero;
                tempObj.transform.localRotation = Quaternion.identity;
                tempObj.transform.localScale = Vector3.one;
                var RecordItem = tempObj.AddComponent<RecordItem>();
                RecordItem.InitUI();
                RecordItem.ItemData = item;
                //自由混战只有蓝队
                if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID == item.UID)
                {
                    RecordItem.InitData(tempIndex.ToString(), Color.green);
                }
                else
                {
                    RecordItem.InitData(tempIndex.ToString(), Color.red);
                }

                // Enabling the row's own UISprite highlights the local player's row.
                if (item.UID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                {
                    RecordItem.GetComponent<UISprite>().enabled = true;
                }
                tempIndex++;
            }
        }
        // Layout starts only after every row is parented.
        Extensions.BeginReposition(_recordGrid, null);
    }

    public override void ReciveRecordAwards(IScRecordAgreement awards)
    {
        var recordData = (ScBattleEndRank)awards;
        // Stops the death countdown whether or not the reply succeeded. On success it only stores
        // the rows and state, leaving the opening to a later OpenWindow.
        IsDeathCountdown = false;
        if (recordData.IsSuccess)
        {
            endRecordItemInfoList = recordData.RankList;
            RecordState = OpenRecordState.Awards;
        }
        else
        {
            Logger.LogError("get awards record data fiald!");
        }
    }

    /// <summary>
    /// 当前战场玩家死亡
    /// </summary>
    public override void OnCurrentUserDeath()
    {
    }

    /// <summary>
    /// 当前战场玩家复活
    /// </summary>
    /// <param name="reliveUser"></param>
    public override void OnUserRelive(UserBattleBaseInfo reliveUser)
    {
        // Closes only when the revived fighter is the local player.
        if (reliveUser.FighterStatus.IsCurrentPlayer)
        {
            CloseWindow();
        }
    }
}
