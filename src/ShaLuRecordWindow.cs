/*
 * Drives a battle record window that shows two ranked team lists and switches its buttons by
 * RecordState. The Recive methods take server replies: a battle rank reply opens the window with a
 * Continue button, and a death reply opens it with a revive button and starts a countdown. An
 * end-of-battle reply only stores the final list and sets the Awards state for a later OpenWindow.
 * Update runs the shrink-to-button close animation, the revive countdown that sends a relive
 * request with false when it expires, and the three-second auto close after the awards view.
 * fillRecordItem builds one RecordItem row per ranked player, splitting them by the local player's
 * team.
 */
using UnityEngine;
using NetWork;
using System.Collections.Generic;
using Net.Model;
using System;

public class ShaLuRecordWindow : BaseRecord
{
    /// <summary>
    /// Final ranking saved by ReciveRecordAwards and drawn the first time OpenWindow runs in the
    /// Awards state.
    /// </summary>
    private List<RecordItemInfo> endRecordItemInfoList = null;
    /// <summary>
    /// True until the awards list has been drawn once, so reopening the Awards view does not
    /// rebuild the rows.
    /// </summary>
    private bool _isAwardFillData = true;
    public override void InitUI()
    {
        //设置规则窗口
        _windowDuoQi = transform.Find("WindowDuoQi");
        _windowZiYouHunZhan = transform.Find("WindowZiYouHunZhan");
        _windowShaLu = transform.Find("WindowShaLU");

        // Only the window at WindowShaLU is shown; the other two rule windows are hidden, and
        // every widget below is looked up under it.
        _windowDuoQi.gameObject.SetActive(false);
        _windowShaLu.gameObject.SetActive(true);
        _windowZiYouHunZhan.gameObject.SetActive(false);

        //模式名称
        _lblBattleModel = _windowShaLu.Find("LabelTitleMode").GetComponent<UILabel>();

        //退出按钮
        _btnContinue = _windowShaLu.Find("BtnContinue").GetComponent<UIButton>();
        //退出按钮上的退出时间
        _lblContinueCountdown = _btnContinue.transform.Find("Label").GetComponent<UILabel>();
        //复活按钮
        _btnFuHuoBuyDiamond = _windowShaLu.Find("BtnRevive").GetComponent<UIButton>();
        //复活的钻石价格
        _lblDiamod = _btnFuHuoBuyDiamond.transform.Find("LabelDiamond").GetComponent<UILabel>();
        // The price text is written once, during InitUI.
        _lblDiamod.text = _fuHuoDiamond.ToString();
        //立即复活按钮（拿免费的复活次数达到当前再次进行复活）
        _btnLiJiFuHuo = _windowShaLu.Find("BtnReviveImmediately").GetComponent<UIButton>();
        //立即复活剩余次数
        _lblReviveImmediately = _btnFuHuoBuyDiamond.transform.Find("Label").GetComponent<UILabel>();

        //蓝色队伍
        _gridBlue = _windowShaLu.Find("GridBlue").GetComponent<UIGrid>();
        //红色队伍
        _gridRed = _windowShaLu.Find("GridRed").GetComponent<UIGrid>();

        //复活倒计时
        _lblCountDown = _windowShaLu.Find("LabelCountDown").GetComponent<UILabel>();
        _lblCountDown.gameObject.SetActive(false);

        //钻石不足提示
        _lblDiamodNotEnough = _btnFuHuoBuyDiamond.transform.Find("LabelNotEnough").GetComponent<UILabel>();
        _lblDiamodNotEnough.text = "label_Diamond_NotEnough".Translate();
        _lblDiamodNotEnough.gameObject.SetActive(false);

        _spReviveFg = _btnFuHuoBuyDiamond.transform.Find("Fg").GetComponent<UISprite>();

        //设置参数
        _lblBattleModel.text = GetMapTemplet().map_name.Translate();

        //按钮监听
        EventDelegate.Set(_btnContinue.onClick, CloseWindow);
        // Paid revive: checks the diamond balance again at click time and stops the countdown so
        // Update will not also send a relive. It then requests a relive with true and logs the
        // diamond cost.
        EventDelegate.Set(_btnFuHuoBuyDiamond.onClick, delegate()
        {
            if (GameSystem.Instance.PlayerInfo.Diamond >= _fuHuoDiamond)
            {
                IsDeathCountdown = false;
                _lblCountDown.gameObject.SetActive(false);
                GameSystem.Instance.NetworkProxy.RequestRelive(true);
                //发送数据统计
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.ReliveInBattle, TalkDataEventOperation.Relive_Type, TalkDataEventOperation.Relive_CostDiamonds.ToString(), TalkDataEventOperation.Num, _fuHuoDiamond);
            }
        });
        // Free revive: spends one local free-revive count before the request, and does nothing
        // when none remain.
        EventDelegate.Set(_btnLiJiFuHuo.onClick, delegate()
        {
            if (GameSystem.Instance.PlayerInfo.FreeResurrectionNum > 0)
            {
                IsDeathCountdown = false;
                _lblCountDown.gameObject.SetActive(false);
                GameSystem.Instance.PlayerInfo.FreeResurrectionNum -= 1;
                GameSystem.Instance.NetworkProxy.RequestRelive(true);
                //发送数据统计
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.ReliveInBattle, TalkDataEventOperation.Relive_Type, TalkDataEventOperation.Relive_Free.ToString());
            }
        });
    }

    /// <summary>
    /// Resets scale and position first because closeWindowAnimation grows and moves _windowShaLu
    /// while closing; without the reset, a reopened window would appear enlarged near the rank
    /// button.
    /// </summary>
    public override void OpenWindow()
    {
        isClosing = false;
        gameObject.SetActive(true);
        _windowShaLu.localScale = new Vector3(1, 1, 1);
        _windowShaLu.localPosition = new Vector3(0, 0, 0);
        switch (RecordState)
        {
            case OpenRecordState.Battle:
                _lblCountDown.gameObject.SetActive(false);
                _btnContinue.gameObject.SetActive(true);
                _btnFuHuoBuyDiamond.gameObject.SetActive(false);
                _btnLiJiFuHuo.gameObject.SetActive(false);
                _lblContinueCountdown.text = "Label_Continue".Translate();
                break;
            // Starts from the affordable look, then greys the revive button, disables it and shows
            // the not-enough text when the balance is below the price; e.g. 30 diamonds against a
            // price of 50 takes the grey branch.
            case OpenRecordState.Death:
                _btnContinue.gameObject.SetActive(false);
                _btnFuHuoBuyDiamond.gameObject.SetActive(true);
                _btnLiJiFuHuo.gameObject.SetActive(false);
                _lblDiamod.gameObject.SetActive(true);
                _btnFuHuoBuyDiamond.enabled = true;
                _spReviveFg.color = Color.white;
                _lblDiamodNotEnough.gameObject.SetActive(false);
                if (GameSystem.Instance.PlayerInfo.Diamond < _fuHuoDiamond)
                {
                    _lblReviveImmediately.gameObject.SetActive(false);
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
                if (_isAwardFillData)
                {
                    _isAwardFillData = false;
                    fillRecordItem(GameSystem.Instance.CurGameLevelInfo.MatchMode, endRecordItemInfoList);
                }
                // A pending close callback on the awards controller starts a three-second
                // countdown that Update shows on the Continue label and ends by calling that
                // callback.
                if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack != null)
                {
                    _isBattleEndShowWindow = true;
                    _recordWindowShowCountdown = DateTime.Now.AddSeconds(3);
                }
                break;
        }
    }

    /// <summary>
    /// Battle and Death clear the state and start the animated close driven by Update. Awards keeps
    /// its state, invokes the awards close callback once if it is still set, clears it, and hides
    /// the window at once without animation.
    /// </summary>
    public override void CloseWindow()
    {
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
                    //关闭时执行关闭后的函数
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack();
                    //执行函数后进行删除委托
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack = null;
                    _lblContinueCountdown.text = "Label_Continue".Translate();
                }
                gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 关闭时的动画
    /// </summary>
    private void closeWindowAnimation()
    {
        Transform des = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ViewingRankBtn.transform;
        // Each frame the window grows by deltaTime times AnimationSuoFangSpeed and moves toward
        // the ViewingRankBtn; it is hidden once it is within CloseDistance, so the animation ends
        // only when the button position is reached.
        _windowShaLu.localScale += new Vector3(Time.deltaTime * AnimationSuoFangSpeed, Time.deltaTime * AnimationSuoFangSpeed, 0);
        _windowShaLu.position = Vector3.MoveTowards(_windowShaLu.position, des.position, Time.deltaTime * AnimationYiDoongSpeed);
        if (Vector3.Distance(_windowShaLu.position, des.position) <= CloseDistance)
        {
            isClosing = false;
            gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (isClosing)
        {
            closeWindowAnimation();
        }

        //复活倒计时
        if (IsDeathCountdown)
        {
            // The remaining time runs to one second past _lastSecondTime, so the label shows whole
            // seconds until that moment; e.g. with _lastSecondTime five seconds ahead, it starts
            // at 5 and counts down to 1. Once less than a second is left, the countdown stops and
            // a relive with false is sent.
            TimeSpan sp = _lastSecondTime.AddSeconds(1) - DateTime.Now;
            if (sp.TotalSeconds >= 1)
            {
                _lblCountDown.text = sp.Seconds.ToString();
            }
            else
            {
                IsDeathCountdown = false;
                GameSystem.Instance.NetworkProxy.RequestRelive(false);
                //发送数据统计
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.ReliveInBattle, TalkDataEventOperation.Relive_Type, TalkDataEventOperation.Relive_Free.ToString());
            }
        }

        //对战结束
        if (_isBattleEndShowWindow)
        {
            // Same scheme for the awards countdown: started three seconds ahead, the label counts
            // 3, 2, 1. The callback then runs and is cleared, and CloseWindow hides the window,
            // finding no callback left to call.
            TimeSpan sp = _recordWindowShowCountdown.AddSeconds(1) - DateTime.Now;
            if (sp.TotalSeconds >= 1)
            {
                _lblContinueCountdown.text = "Label_Continue".Translate() + string.Format("（{0}）", sp.Seconds);
            }
            else
            {
                _isBattleEndShowWindow = false;
                //关闭时执行关闭后的函数
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack();
                //执行函数后进行删除委托
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.CloseWindowBack = null;
                _lblContinueCountdown.text = "Label_Continue".Translate();
                CloseWindow();
            }
        }
    }

    /// <summary>
    /// Rows go to _gridBlue in green when the player shares the local player's PlayerDuiWu, and to
    /// _gridRed in red otherwise, with each side numbered from 1 in list order. Entries with no
    /// matching fighter in AllFighters are skipped and take no number.
    /// </summary>
    private void fillRecordItem(MatchMode matchMode, List<RecordItemInfo> recordList)
    {
        //先清除之前的数据
        ClearRecordGrid(_gridBlue);
        ClearRecordGrid(_gridRed);

        //左右的序号
        int bIndex = 1;
        int rIndex = 1;

        RecordItemInfo myselfInfo = recordList.Find(p => p.UID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
        //生成模板
        UnityEngine.Object gObject = transform.GetGameParam("BattleRankItem");
        //具体赋值
        foreach (var item in recordList)
        {
            FighterStatus fighter = GameSystem.Instance.CurGameLevelInfo.AllFighters.Find(p => p.UserID == item.UID);
            if (fighter != null)
            {
                GameObject ins = Instantiate(gObject) as GameObject;
                //蓝色
                if (item.PlayerDuiWu == myselfInfo.PlayerDuiWu)
                {
                    setParent(ins.transform, _gridBlue.transform);
                    //添加脚本
                    RecordItem record = ins.AddComponent(typeof(RecordItem)) as RecordItem;
                    // InitUI must run before InitData, and ItemData must be set before InitData,
                    // or only the rank is filled.
                    record.InitUI();
                    record.ItemData = item;
                    record.InitData(bIndex.ToString(), Color.green);
                    if (item.UID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                    {
                        // The root UISprite is enabled only on the local player's own row.
                        record.GetComponent<UISprite>().enabled = true;
                    }
                    bIndex++;
                }
                else
                {
                    setParent(ins.transform, _gridRed.transform);
                    //添加脚本
                    RecordItem record = ins.AddComponent(typeof(RecordItem)) as RecordItem;
                    record.InitUI();
                    record.ItemData = item;
                    record.InitData(rIndex.ToString(), Color.red);
                    rIndex++;
                }
            }
        }
        //刷新排序
        _gridBlue.BeginReposition();
        _gridRed.BeginReposition();
    }

    /// <summary>
    /// Attaches a clone under the grid and resets its local transform, so the grid's reposition
    /// starts from the parent's origin with unit scale.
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
        // The cast throws if data is not a ScGetBattleRank; a failed reply only logs an error and
        // leaves the window as it was.
        ScGetBattleRank recoed = (ScGetBattleRank)(object)data;
        if (recoed.IsSuccess)
        {
            RecordState = OpenRecordState.Battle;
            OpenWindow();
            fillRecordItem(recoed.MatchMode, recoed.RankList);
        }
        else
        {
            Logger.LogError("get record data fiald!");
        }
    }

    public override void ReciveRecordDeath(IScRecordAgreement death)
    {
        ScDeathShowRecordWindow recoed = (ScDeathShowRecordWindow)(object)death;
        if (recoed.IsSuccess)
        {
            RecordState = OpenRecordState.Death;
            // The countdown target is taken before OpenWindow, and the countdown flag is set last,
            // so Update starts counting only after the rows and label are in place.
            _lastSecondTime = GetCanReliveLocalTime();
            OpenWindow();
            fillRecordItem(recoed.MatchMode, recoed.RecordItemInfoList);
            _lblCountDown.gameObject.SetActive(true);
            IsDeathCountdown = true;
        }
        else
        {
            Logger.LogError("get death record data fiald!");
        }
    }

    public override void ReciveRecordAwards(IScRecordAgreement awards)
    {
        ScBattleEndRank recoed = (ScBattleEndRank)(object)awards;
        // Stops any running revive countdown so no relive request follows the end of the battle;
        // the window is not opened here.
        IsDeathCountdown = false;
        if (recoed.IsSuccess)
        {
            endRecordItemInfoList = recoed.RankList;
            RecordState = OpenRecordState.Awards;
        }
        else
        {
            Logger.LogError("get awards record data fiald!");
        }
    }

    /// <summary>
    /// 玩家复活
    /// </summary>
    /// <param name="reliveUser"></param>
    public override void OnUserRelive(UserBattleBaseInfo reliveUser)
    {
        // Only the local player's revive closes the window; other players reviving leave it open.
        if (reliveUser.FighterStatus.IsCurrentPlayer)
        {
            CloseWindow();
        }
    }
}
