/*
 * Runs a four-button partner command panel. A click sends one command type through the network
 * proxy, starts a five-second cooldown whose progress sprite fills in Update, clears the toggle
 * and briefly marks the local player on the minimap. Commands from others arrive through
 * SetPartnerCommand, which writes the sender's nickname and translated command into one of two
 * stacked labels and shows that sender's minimap marker. All timers use Invoke with method names
 * as strings, so those strings must match the method names exactly.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartnerCommandController : MonoBehaviour
{
    private GameObject _btnAttack;
    private GameObject _btnGather;
    private GameObject _btnWithdraw;
    private GameObject _btnHelp;
    private UISprite _progressBar;
    private UIToggle _toggle;
    private ShowMessageController smc;
    private MinimapController miniMapc;

    /// <summary>
    /// Shared by all four click handlers. It is false from a send until recoverCanSendCommand runs,
    /// and Update fills the bar only while it is false.
    /// </summary>
    bool canSendCommand = true;
    /// <summary>
    /// Holds the sender of the latest incoming command. turnOffPartnerCommandMsg reads it when it
    /// fires, so it always hides the newest sender's marker.
    /// </summary>
    private long userID;
    private int msgType;
    /// <summary>
    /// showSeconds is how long label text and minimap markers stay up. canSendRecoverSec is the
    /// cooldown between sends.
    /// </summary>
    float showSeconds=2f;
    float canSendRecoverSec = 5f;
    // Use this for initialization
    void Start()
    {

        // The children are looked up by fixed names. If a child is missing, reading .gameObject or
        // calling GetComponent on the null result throws.
        _toggle = transform.GetComponent<UIToggle>();
        Transform _grid = transform.Find("Grid");
        _btnAttack = _grid.FindChild("BtnJinGong").gameObject;
        _btnGather = _grid.FindChild("BtnJiHe").gameObject;
        _btnWithdraw = _grid.FindChild("BtnCheTui").gameObject;
        _btnHelp = _grid.FindChild("BtnQiuZhu").gameObject;
        _progressBar = transform.Find("ProgressMask").GetComponent<UISprite>();

        UIEventListener.Get(_btnAttack).onClick = OnClick_Attack;
        UIEventListener.Get(_btnGather).onClick = OnClick_Gather;
        UIEventListener.Get(_btnWithdraw).onClick = OnClick_Withdraw;
        UIEventListener.Get(_btnHelp).onClick = OnClick_Help;
        initLabel();
    }

    private void OnClick_Attack(GameObject btn)
    {
        if (canSendCommand)//控制发送间隔时间  暂定为5秒1次
        {
            // The flag is cleared before sending, so further clicks on any button are ignored
            // until the invoked recover call restores it.
            canSendCommand = false;
            GameSystem.Instance.NetworkProxy.SendPartnerCommandMsg((int)eMessageType.CommandAttack);
            Invoke("recoverCanSendCommand", canSendRecoverSec);
            _toggle.value = false;
            ShowOnMapMyself();//show on map
        }
    }

    private void OnClick_Gather(GameObject btn)
    {
        if (canSendCommand)//控制发送间隔时间  暂定为5秒1次
        {
            canSendCommand = false;
            GameSystem.Instance.NetworkProxy.SendPartnerCommandMsg((int)eMessageType.CommandGather);
            Invoke("recoverCanSendCommand", canSendRecoverSec);
            _toggle.value = false;
            ShowOnMapMyself();//show on map
        }
    }

    private void OnClick_Withdraw(GameObject btn)
    {
        if (canSendCommand)//控制发送间隔时间  暂定为5秒1次
        {
            canSendCommand = false;
            GameSystem.Instance.NetworkProxy.SendPartnerCommandMsg((int)eMessageType.CommandRetreat);
            Invoke("recoverCanSendCommand", canSendRecoverSec);
            _toggle.value = false;
            ShowOnMapMyself();//show on map
        }
    }

    private void OnClick_Help(GameObject btn)
    {
        if (canSendCommand)//控制发送间隔时间  暂定为5秒1次
        {
            canSendCommand = false;
            GameSystem.Instance.NetworkProxy.SendPartnerCommandMsg((int)eMessageType.CommandSupport);
            Invoke("recoverCanSendCommand", canSendRecoverSec);
            _toggle.value = false;
            ShowOnMapMyself();//show on map
        }
    }

    private void recoverCanSendCommand()
    {
        // Cancels any other queued recover calls so the cooldown ends only once. It then resets
        // the bar for the next send.
        CancelInvoke("recoverCanSendCommand");
        canSendCommand = true;
        if (_progressBar)
        {
            _progressBar.fillAmount = 0;
        }
    }

    
    void Update()
    {
        if (!canSendCommand)
        {
            // At 0.2 per second, the bar goes from 0 to 1.0 over the 5-second cooldown. If
            // canSendRecoverSec changes, this rate must change with it.
            _progressBar.fillAmount += 0.2f * Time.deltaTime;
        }

    }

    /// <summary>
    /// Handles a command received from a teammate. The uid must resolve to a fighter in the current
    /// level, because its nickname is read without a check.
    /// </summary>
    public void SetPartnerCommand(long uid, int type)
    {
        long prevUserID = userID;
        bool prevPending = IsInvoking("turnOffPartnerCommandMsg");
        userID = uid;
        msgType = type;
        smc = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController;
        string rUserName = GameSystem.Instance.CurGameLevelInfo.GetFighter(uid).GetUserNickName();
        // An unrecognized type shows no text, but the minimap marker below is still shown.
        switch (type)
        {
            case (int)eMessageType.CommandAttack:
                ShowPartnerCommandMessage(string.Format("{0}:{1}！！", rUserName, Extensions.Translate("AllAttack")), showSeconds);
                break;
            case (int)eMessageType.CommandGather:
                ShowPartnerCommandMessage(string.Format("{0}:{1}！！", rUserName, Extensions.Translate("GatherHere")), showSeconds);
                break;
            case (int)eMessageType.CommandRetreat:
                ShowPartnerCommandMessage(string.Format("{0}:{1}！！", rUserName, Extensions.Translate("Withdrawal")), showSeconds);
                break;
            case (int)eMessageType.CommandSupport:
                ShowPartnerCommandMessage(string.Format("{0}:{1}！！", rUserName, Extensions.Translate("RequestAssistance")), showSeconds);
                break;
        }
        miniMapc = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController;
        // A still-pending marker from an earlier sender is switched off here, and the timer restarts
        // for the newest sender.
        if (prevPending)
        {
            CancelInvoke("turnOffPartnerCommandMsg");
            // If the same sender repeats a command, the marker stays on and only its timer
            // restarts.
            if (prevUserID != uid)
            {
                miniMapc.ShowPartnerCommandMsg(prevUserID, false);
            }
        }
        miniMapc.ShowPartnerCommandMsg(uid, true);
        Invoke("turnOffPartnerCommandMsg", showSeconds);

    }

    #region 本地屏显示发送方图标指令
    /// <summary>
    /// Shows the local player's own marker after a send.
    /// </summary>
    void ShowOnMapMyself()
    {
        miniMapc = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController;
        miniMapc.ShowPartnerCommandMsg(GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID, true);
        // This uses its own timer name, so the local marker and a teammate's marker expire
        // independently.
        Invoke("turnOffPartnerCommandMsg_myself", showSeconds);
    }
    #endregion



    //关闭小地图上队友发送的指令显示
    private void turnOffPartnerCommandMsg()
    {
        CancelInvoke("turnOffPartnerCommandMsg");
        if (miniMapc)
        {
            miniMapc.ShowPartnerCommandMsg(userID, false);
        }
    }
    private void turnOffPartnerCommandMsg_myself()
    {
        CancelInvoke("turnOffPartnerCommandMsg_myself");
        if (miniMapc)
        {
            miniMapc.ShowPartnerCommandMsg(GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID, false);
        }
    }

    List<UILabel> labelList;

    #region 兵线屏显示发送方指令文本

    private void initLabel()
    {
        labelList = new List<UILabel>();
        smc = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController;
        // The CommondTips child must carry a GameParamItemInfo whose Param is the label template.
        Transform _contitleLabel = smc.transform.Find("CommondTips");

        _contitleLabel.gameObject.SetActive(true);

        GameParamItemInfo tip = _contitleLabel.GetComponent<GameParamItemInfo>();
        for (int i = 0; i < 2; i++)
        {
            GameObject _cTip = Instantiate(tip.Param) as GameObject;
            _cTip.transform.parent = _contitleLabel;
            _cTip.SetActive(true);
            // The two copies stack at y = 0 and y = -30. Slot 0 is the upper line.
            _cTip.transform.localPosition = new Vector3(0, (i * -30), 0);
            _cTip.transform.localScale = Vector3.one;
            UILabel _temp = _cTip.GetComponent<UILabel>();
            labelList.Add(_temp);
        }

    }

    /// <summary>
    /// Places the message in the first empty slot. A slot counts as free when its text is empty,
    /// and each slot has its own clear timer.
    /// </summary>
    void ShowPartnerCommandMessage(string msg,float sec)
    {
        UILabel _lb1 = labelList[0];
        UILabel _lb2 = labelList[1];
        if (_lb1.text == string.Empty)
        {
            _lb1.text = msg;
            Invoke("removeMsgOne", sec);
        }
        else if (_lb2.text == string.Empty)
        {
            _lb2.text = msg;
            Invoke("removeMsgTwo", sec);
        }
        else
        {
            // When both slots are full, the older text moves up and the new message takes slot two
            // with a fresh timer. Slot one keeps its earlier timer. For example, with A at 0s, B
            // at 1s and C at 1.5s, B moves up and is cleared at 2s by A's timer.
            _lb1.text = _lb2.text;
            _lb2.text = msg;
            CancelInvoke("removeMsgTwo");
            Invoke("removeMsgTwo", sec);
        }
    }


    void removeMsgOne()
    {
        // Also cancels any other queued call with this name so the slot is not cleared again
        // later.
        labelList[0].text = string.Empty;
        CancelInvoke("removeMsgOne");
    }
    void removeMsgTwo()
    {
        labelList[1].text = string.Empty;
        CancelInvoke("removeMsgTwo");
    }
    #endregion
}
