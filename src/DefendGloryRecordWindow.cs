/*
 * Shows the rank panel for the Defend Glory mode and runs its three states: mid-battle ranking,
 * death with a relive countdown, and end-of-battle awards. Server replies come in through the
 * ReciveRecord methods. Each one casts the message and sets RecordState; for ranking and death it
 * also opens the window and fills the team grid at once, while the awards list is only stored and
 * drawn on the next OpenWindow in Awards state. Update polls three shared flags every frame:
 * isClosing for the shrink animation, IsDeathCountdown for automatic relive, and
 * _isBattleEndShowWindow for the three-second awards auto-close. InitUI must run before any other
 * member, since it binds every widget.
 */
using UnityEngine;
using NetWork;
using System;
using System.Collections.Generic;

public class DefendGloryRecordWindow : BaseRecord
{
    /// <summary>
    /// Rank list from the end-of-battle reply, kept until OpenWindow runs in Awards state. It must
    /// be set by then, because FillRecordItem reads its Count.
    /// </summary>
    private List<RecordItemInfo> endRecordItemInfoList;
    /// <summary>
    /// Set once the awards list has been drawn, so reopening in Awards state does not rebuild the
    /// grid. Nothing here clears it, so one instance fills the awards only once.
    /// </summary>
    private bool bAwardFilled;
    /// <summary>
    /// Hides the other modes' sub-windows, keeps only WindowDefendGlory active, then binds each
    /// widget from that sub-window by child path. EventDelegate.Set replaces any earlier handler,
    /// so repeated calls do not stack click handlers.
    /// </summary>
    public override void InitUI()
    {

        _windowDuoQi = this.transform.Find("WindowDuoQi");
        _windowDuoQi.gameObject.SetActive(false);
        _windowShaLu = this.transform.Find("WindowShaLU");
        _windowShaLu.gameObject.SetActive(false);
        _windowTianti = this.transform.Find("WindowLadder");
        _windowTianti.gameObject.SetActive(false);
        _windowZiYouHunZhan = this.transform.Find("WindowZiYouHunZhan");
        _windowZiYouHunZhan.gameObject.SetActive(false);
        _windowDefendGlory = this.transform.Find("WindowDefendGlory");
        _windowDefendGlory.gameObject.SetActive(true);
        _lblBattleModel = _windowDefendGlory.Find("LabelTitleMode").GetComponent<UILabel>();
        _btnContinue = _windowDefendGlory.Find("BtnContinue").GetComponent<UIButton>();
        _btnLiJiFuHuo = _windowDefendGlory.Find("BtnReviveImmediately").GetComponent<UIButton>();
        _btnFuHuoBuyDiamond = _windowDefendGlory.Find("BtnRevive").GetComponent<UIButton>();
        _spReviveFg = _windowDefendGlory.Find("BtnRevive/Fg").GetComponent<UISprite>();
        _gridBlue = _windowDefendGlory.Find("GridTeam").GetComponent<UIGrid>();
        _lblContinueCountdown = _btnContinue.transform.Find("Label").GetComponent<UILabel>();
        _lblCountDown = _windowDefendGlory.Find("LabelCountDown").GetComponent<UILabel>();
        _lblDiamod = _windowDefendGlory.Find("BtnRevive/LabelDiamond").GetComponent<UILabel>();
        _lblDiamodNotEnough = _windowDefendGlory.Find("BtnRevive/LabelNotEnough").GetComponent<UILabel>();

        EventDelegate.Set(_btnContinue.onClick, CloseWindow);
        // Free relive acts only while FreeResurrectionNum is positive. It stops the countdown,
        // hides its label, lowers the local count before the server request, and logs a
        // free-relive event. With none left, the click does nothing.
        EventDelegate.Set(_btnLiJiFuHuo.onClick, () =>
        {
            if (GameSystem.Instance.PlayerInfo.FreeResurrectionNum > 0)
            {
                IsDeathCountdown = false;
                _lblCountDown.gameObject.SetActive(false);
                GameSystem.Instance.PlayerInfo.FreeResurrectionNum--;
                GameSystem.Instance.NetworkProxy.RequestRelive(true);
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.ReliveInBattle,TalkDataEventOperation.Relive_Type,TalkDataEventOperation.Relive_Free.ToString());
            }
        });
        // Paid relive acts only when Diamond covers alive_diamond, and the cost is taken from the
        // local balance before RequestRelive(true). With 30 diamonds and a cost of 50 nothing
        // happens; OpenWindow also disables this button in that case.
        EventDelegate.Set(_btnFuHuoBuyDiamond.onClick, () =>
        {
            if (GameSystem.Instance.PlayerInfo.Diamond >= _fuHuoDiamond)
            {
                IsDeathCountdown = false;
                _lblCountDown.gameObject.SetActive(false);
                GameSystem.Instance.PlayerInfo.Diamond -= _fuHuoDiamond;
                GameSystem.Instance.NetworkProxy.RequestRelive(true);
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.ReliveInBattle,TalkDataEventOperation.Relive_Type,TalkDataEventOperation.Relive_CostDiamonds.ToString(),TalkDataEventOperation.Num,_fuHuoDiamond);
            }
        });


    }

    /// <summary>
    /// Restores full scale and the centre position first, because CloseWindowAnimation leaves the
    /// sub-window shrunk and moved toward the rank button. The switch then picks the visible
    /// buttons from RecordState, so the caller must set that state beforehand.
    /// </summary>
    public override void OpenWindow()
    {
        isClosing = false;
        //初始化窗口
        this.gameObject.SetActive(true);
        _windowDefendGlory.localScale = new Vector3(1, 1, 1);
        _windowDefendGlory.localPosition = new Vector3(0, 0, 0);
        //填充战斗名称
        SetTitleName();
        switch (RecordState)
        {
            case OpenRecordState.Awards:
                _lblCountDown.gameObject.SetActive(false);
                _btnContinue.gameObject.SetActive(true);
                _btnFuHuoBuyDiamond.gameObject.SetActive(false);
                _btnLiJiFuHuo.gameObject.SetActive(false);
                if (!bAwardFilled)
                {
                    bAwardFilled = true;
                    FillRecordItem(endRecordItemInfoList);
                }
                // A pending CloseWindowBack means the awards view closes by itself: Update counts
                // down from now plus 3 seconds and then invokes the callback.
                if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack != null)
                {
                    _isBattleEndShowWindow = true;
                    this._recordWindowShowCountdown = DateTime.Now.AddSeconds(3);
                }
                break;
            case OpenRecordState.Battle:
                _lblCountDown.gameObject.SetActive(false);
                _btnContinue.gameObject.SetActive(true);
                _btnFuHuoBuyDiamond.gameObject.SetActive(false);
                _btnLiJiFuHuo.gameObject.SetActive(false);
                _lblContinueCountdown.text = Extensions.Translate("Label_Continue");

                break;
            // The window is reused, so every widget is first reset to the affordable look. If
            // Diamond is below the cost, the price is hidden, the button is disabled and greyed,
            // and the not-enough label is shown. Example: with a cost of 50, a balance of 50 keeps
            // the button enabled and 49 greys it.
            case OpenRecordState.Death:
                _btnContinue.gameObject.SetActive(false);
                _btnFuHuoBuyDiamond.gameObject.SetActive(true);
                _btnLiJiFuHuo.gameObject.SetActive(false);
                _lblDiamod.gameObject.SetActive(true);
                _btnFuHuoBuyDiamond.enabled = true;
                _spReviveFg.color = Color.white;
                _lblDiamodNotEnough.gameObject.SetActive(false);
                _lblDiamod.text = _fuHuoDiamond.ToString();
                if (GameSystem.Instance.PlayerInfo.Diamond < _fuHuoDiamond)
                {
                    _lblDiamod.gameObject.SetActive(false);
                    _btnFuHuoBuyDiamond.enabled = false;
                    _spReviveFg.color = Color.grey;
                    _lblDiamodNotEnough.gameObject.SetActive(true);
                }
                break;
            case OpenRecordState.None:
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 关闭战斗记录窗口
    /// </summary>
    public override void CloseWindow()
    {

        // Battle and Death drop to None and start the animated close that Update drives. Awards
        // keeps its state and hides the window at once. If CloseWindowBack is still pending
        // because Continue was pressed before the countdown ended, the callback is called once and
        // cleared and the countdown flag is turned off, so Update will not call it again.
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
                if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack != null)
                {
                    _isBattleEndShowWindow = false;
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack();
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack = null;
                    _lblContinueCountdown.text = Extensions.Translate("Label_Continue");
                }
                this.gameObject.SetActive(false);
                break;
        }

    }

    /// <summary>
    /// Ranking reply: stops any relive countdown, then opens in Battle state and fills the grid. On
    /// failure only an error is logged and the window is left as it was.
    /// </summary>
    public override void ReciveRecordData(IScRecordAgreement data)
    {
        ScGetBattleRank MessageData = (ScGetBattleRank)data;
        IsDeathCountdown = false;
        if (MessageData.IsSuccess)
        {
            RecordState = OpenRecordState.Battle;
            OpenWindow();
            FillRecordItem(MessageData.RankList);
        }
        else
        {
            Logger.LogError("get death record data failed!");
        }
    }

    /// <summary>
    /// Death reply: the relive deadline comes from GetCanReliveLocalTime, which is now plus
    /// alive_time milliseconds, and Update counts down toward it.
    /// </summary>
    public override void ReciveRecordDeath(IScRecordAgreement death)
    {
        ScDeathShowRecordWindow MessageData = (ScDeathShowRecordWindow)death;

        IsDeathCountdown = true;
        if (MessageData.IsSuccess)
        {
            RecordState = OpenRecordState.Death;
            _lastSecondTime = GetCanReliveLocalTime();
            _lblCountDown.gameObject.SetActive(true);
            IsDeathCountdown = true;
            OpenWindow();
            FillRecordItem(MessageData.RecordItemInfoList);
        }
        else
        {
            Logger.LogError("get death record data failed!");
        }
    }

    /// <summary>
    /// The awards reply only stores the list. Nothing is shown until OpenWindow is called with
    /// RecordState set to Awards.
    /// </summary>
    public override void ReciveRecordAwards(IScRecordAgreement awards)
    {
        ScBattleEndRank MessageData = (ScBattleEndRank)awards;
        IsDeathCountdown = false;
        if (MessageData.IsSuccess)
        {
            endRecordItemInfoList = MessageData.RankList;
        }
        else
        {
            Logger.LogError("get death record data failed!");
        }

    }
    /// <summary>
    /// 他人复活 -- 关闭复活倒计时
    /// </summary>
    /// <param name="reliveUser"></param>
    public override void OnUserRelive(UserBattleBaseInfo reliveUser)
    {
        // Only the local player's relive closes the window; other players' relives change nothing
        // here.
        if (reliveUser.FighterStatus.IsCurrentPlayer)
        {
            CloseWindow();
        }
    }

    /// <summary>
    /// 填充记录条目
    /// </summary>
    /// <param name="recordItemInfoList"></param>
    private void FillRecordItem(List<RecordItemInfo> recordItemInfoList)
    {
         
        // Old rows are cleared first, so each fill fully replaces the list. Rows keep the reply's
        // order and are numbered from 1; an empty list leaves the grid empty.
        _gridBlue.ClearChilddren();
        UnityEngine.Object obj = this.transform.GetGameParam("BattleDefendGloryRankItem");
        int index = 1;
        for (int i = 0; i < recordItemInfoList.Count; i++)
        {

            GameObject instanceRecordItem = Instantiate(obj) as GameObject;
            SetParent(instanceRecordItem.transform, _gridBlue.transform);
            instanceRecordItem.transform.localScale = Vector3.one;
            DefendRecordItem recordItem = instanceRecordItem.AddComponent<DefendRecordItem>();
            recordItem.InitUI();

            recordItem.ItemData = recordItemInfoList[i];
            recordItem.InitData(index.ToString(), Color.green);
            // The local player's row is marked by enabling the sprite on the row's root object.
            if (recordItemInfoList[i].UID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
            {
                recordItem.GetComponent<UISprite>().enabled = true;
            }
            index ++;
        }

        // Reposition lays out the new children in the grid's order.
        _gridBlue.Reposition();
    }

    private void SetParent(Transform ItemTrans, Transform Parents)
    {
        ItemTrans.parent = Parents;
    }

    void SetTitleName()
    {
      // Starts from the current level's map name. A Simple, Middle or Advanced difficulty replaces
      // it with a translated title; None or any other value keeps the map name.
      string name=  GetMapTemplet().map_name;
        switch (GameSystem.Instance.CurGameLevelInfo.PVEDifficultyLevel)
        {
            case PVEDifficultyLevel.None:
                break;
            case PVEDifficultyLevel.Simple:
                name = Extensions.Translate("SimpleGuardGlory");
                break;
            case PVEDifficultyLevel.Middle:
                name = Extensions.Translate("MiddleGuardGlory");
                break;
            case PVEDifficultyLevel.Advanced:
                name = Extensions.Translate("AdvancedGuardGlory");
                break;
            default:
                break;
        }
        _lblBattleModel.text = name;
    }

    /// <summary>
    /// The three checks run independently each frame in this order. They stop once the GameObject
    /// is inactive, because Unity does not call Update then.
    /// </summary>
    void Update()
    {
        if (isClosing)
        {
            CloseWindowAnimation();
        }
        if (IsDeathCountdown)
        {
            // Adding one second makes the label show the whole seconds left, rounded up. Example:
            // with a deadline 5 s ahead, ts starts just under 6 and ts.Seconds shows 5, 4, 3, 2,
            // 1. When ts falls below 1, which is at the deadline, the countdown ends and a relive
            // is requested with false.
            TimeSpan ts = _lastSecondTime.AddSeconds(1) - DateTime.Now;
            if (ts.TotalSeconds >= 1)
            {
                _lblCountDown.text = ts.Seconds.ToString();
            }
            else
            {
                // The flag is cleared first, so the relive request and the event are sent only
                // once.
                IsDeathCountdown = false;
                GameSystem.Instance.NetworkProxy.RequestRelive(false);
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.ReliveInBattle,TalkDataEventOperation.Relive_Type,TalkDataEventOperation.Relive_Free.ToString());
            }
        }

        if (_isBattleEndShowWindow)
        {
            // Uses the same one-second offset as the relive countdown: the Continue label reads
            // (3), (2), (1). The callback is then invoked once and cleared, and CloseWindow hides
            // the Awards window.
            TimeSpan ts = _recordWindowShowCountdown.AddSeconds(1) - DateTime.Now;
            if (ts.TotalSeconds >= 1)
            {
                _lblContinueCountdown.text = Extensions.Translate("Label_Continue") + string.Format("（{0}）", ts.Seconds);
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

    #region 关闭窗口动画
    /// <summary>
    /// 关闭窗口动画
    /// </summary>
    private void CloseWindowAnimation()
    {
        // Each frame the X and Y scale drop by 2.2 × deltaTime and the position moves up to 3 ×
        // deltaTime world units toward the rank-view button. At 60 fps that is about 0.037 of
        // scale and 0.05 units per frame. The window hides once it is within 0.21 units of the
        // button.
        Transform target = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ViewingRankBtn.transform;
        _windowDefendGlory.localScale += new Vector3(Time.deltaTime * AnimationSuoFangSpeed, Time.deltaTime * AnimationSuoFangSpeed, 0);
        _windowDefendGlory.position = Vector3.MoveTowards(_windowDefendGlory.position, target.position, Time.deltaTime * AnimationYiDoongSpeed);

        if (Vector3.Distance(_windowDefendGlory.position, target.position) <= CloseDistance)
        {
            isClosing = false;
            this.gameObject.SetActive(false);
        }
    }
    #endregion
}
