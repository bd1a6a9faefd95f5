/*
 * A chat-list row that fills its labels from a ChatModel and turns the player options into
 * actions. InitData must run after Model is set. It caches child widgets, styles the channel tag,
 * and picks whose VIP, legion and name to show. Clicks on the popup rebuild DicChatTaskCallBack
 * through fillDic and pass it to the shared popup menu. The per-option callbacks compare the
 * sender's UID with the local player's. For private messages that lets them act on the other
 * party, and for other channels it blocks acting on oneself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatItemInfo : MonoBehaviour
{
    private UIPopupList _pop;
    private UILabel _lblContent;
    private UITable _layoutTable;
    private UILabel _chatType;
    private UISprite _playerVip;
    private UILabel _legionName;
    private UILabel _playerName;
    private UILabel _labelPrivate;
    private UILabel _labelShowTankInfo;
    private UIButton _btnJoinTeam;
    /// <summary>
    /// playerOption casts an item's position in this list to ChatOptionType, so reordering these
    /// entries changes which option runs.
    /// </summary>
    private List<string> chatList = new List<string> { "PersonalInfo".Translate(), "InviteToTeam".Translate(),"Label_SiLiao".Translate(), "Label_PingBi".Translate(), };

    /// <summary>
    /// Rebuilt from scratch by fillDic on every call, since Dictionary.Add throws on a duplicate
    /// key. Its keys are the untranslated text keys, not the translated labels in chatList.
    /// </summary>
    private Dictionary<string, Action> DicChatTaskCallBack = null;


    /// <summary>
    /// Must be set before InitData, which reads Channel, Sender, Receiver and Content from it with
    /// no null checks.
    /// </summary>
    public ChatModel Model { get; set; }
    /// <summary>
    /// Kept apart from Model.Channel: InitData styles the row from Model.Channel, while the option
    /// callbacks and the effect check branch on this property.
    /// </summary>
    public ChatChannelType Channel { get; set; }

    /// <summary>
    /// Wires the popup's click to showPopupList and its value change to playerOption, with the
    /// first option as the starting value.
    /// </summary>
    void Start()
    {
        this._pop = this.transform.Find("PopupOption").GetComponent<UIPopupList>();
        this._pop.GetComponent<UIPopupList>().items = chatList;
        this._pop.GetComponent<UIPopupList>().value = chatList[0];
        UIEventListener.Get(this._pop.gameObject).onClick = this.showPopupList;
        EventDelegate.Set(this._pop.GetComponent<UIPopupList>().onChange, this.playerOption);
    }
    /// <summary>
    /// Resolves the child widgets by path, so renaming any node in the prefab breaks this lookup.
    /// The steps then run in order: the button setup, the channel switch, the link switch, the name
    /// and VIP fill, the VIP module check and finally the layout.
    /// </summary>
    public void InitData()
    {
        this.gameObject.SetActive(true);
        this._pop = this.transform.Find("PopupOption").GetComponent<UIPopupList>();
        // The popup component is disabled rather than removed, so the reference stays usable on
        // the next line and in Start.
        this._pop.enabled = false; 
        this._pop.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        this._lblContent = this.transform.Find("Layout/LableContent").GetComponent<UILabel>();
        this._layoutTable = this.transform.Find("Layout/InTable").GetComponent<UITable>();
        this._chatType = this._layoutTable.transform.Find("SpriteType").GetComponent<UILabel>();
        this._labelPrivate = this._layoutTable.transform.Find("LabelPrivate").GetComponent<UILabel>();
        this._labelPrivate.gameObject.SetActive(false);
        this._playerVip = this._layoutTable.transform.Find("SpriteVip").GetComponent<UISprite>();
        this._playerName = this._layoutTable.transform.Find("LabelName").GetComponent<UILabel>();
        this._legionName = this._layoutTable.transform.Find("LabelLegio").GetComponent<UILabel>();
        this._btnJoinTeam = this.transform.Find("Layout/BtnJoinTeam").GetComponent<UIButton>();

        // Both conditions are tested at click time and both can fire, so a recruitment message
        // carrying a tank link both joins the team and opens the tank info.
        EventDelegate.Set(this._btnJoinTeam.onClick,()=>
            {
                if (this.Model.Channel == ChatChannelType.Recruitment)
                {  
                    JoinTeam();
                }
                if (this.Model.Sender.hyperLinkType == ChatHyperlinkType.TankShowInfo)
                {
                    SeeTalkTankInfo();
                }

            });

        // Hidden first so that only the Recruitment channel or a TankShowInfo link below can show
        // it. The link switch runs second, so when both apply its "label_Check" text replaces the
        // recruitment text.
        this._btnJoinTeam.gameObject.SetActive(false);
        switch (this.Model.Channel)
        {
            case ChatChannelType.None:
               this._chatType.gameObject.SetActive(false);
                break;
            case ChatChannelType.World:
               this._chatType.text = string.Format("[][][{0}[][]] ", "Label_World".Translate());
                // Unity colors take 0–1 floats, so each 0–255 channel is divided by 255; for
                // example 102f / 255f is about 0.4.
                this._chatType.color = new Color(102f / 255f, 255f / 255f, 0f / 255f);
               this._chatType.gameObject.SetActive(true);
                break;
            case ChatChannelType.Legion:
               this._chatType.text = string.Format("[][][{0}[][]] ", "Label_Legion".Translate());
                this._chatType.color = new Color(44f / 255f, 116f / 255f, 248f / 255f);
               this._chatType.gameObject.SetActive(true);
                break;
            case ChatChannelType.Team:
               this._chatType.text = string.Format("[][][{0}[][]] ", "Label_ZuDui".Translate());
                this._chatType.color = new Color(218f / 255f, 156f / 255f, 76f / 255f);
               this._chatType.gameObject.SetActive(true);
                break;
            case ChatChannelType.Private:
               this._chatType.text = string.Format("[][][{0}[][]] ", "Label_SiLiao".Translate());
                this._chatType.color = new Color(209f / 255f, 100f / 255f, 216f / 255f);
               this._chatType.gameObject.SetActive(true);
                break;
            case ChatChannelType.Recruitment:
                this._chatType.text = string.Format("[][][{0}[][]] ", "Recruitment".Translate());
                this._chatType.color = new Color(255f / 255f, 0f / 255f, 0f / 255f);
                this._chatType.gameObject.SetActive(true);
                this._btnJoinTeam.gameObject.SetActive(true);
                this._btnJoinTeam.transform.Find("lblContent").GetComponent<UILabel>().text = "进入队伍";
                break;
        }

        switch (this.Model.Sender.hyperLinkType)
        {
            case ChatHyperlinkType.None:
                break;
            case ChatHyperlinkType.TankShowInfo:
                this._btnJoinTeam.gameObject.SetActive(true);
                this._btnJoinTeam.transform.Find("lblContent").GetComponent<UILabel>().text = "label_Check".Translate();
                break;
        }
        this._lblContent.text = Model.Content;
        // In a private message sent by the local player, the row shows the receiver's VIP, legion
        // and name after a "Label_SaidTo" prefix. In any other case sendData shows the sender's
        // details.
        if (this.Model.Channel == ChatChannelType.Private)
        {
            if (this.Model.Sender.UID== GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
            {
                this._labelPrivate.gameObject.SetActive(true);
                this._labelPrivate.text = string.Format("{0} ", "Label_SaidTo".Translate());
                if(this.Model.Receiver.VipLevel>0)
                {
                    this._playerVip.gameObject.SetActive(true);
                    this._playerVip.spriteName = "VIP"+ this.Model.Receiver.VipLevel;
                }
                else
                {
                    this._playerVip.gameObject.SetActive(false);
                }

                if(this.Model.Receiver.HaveLegion)
                {
                    this._legionName.gameObject.SetActive(true);
                    this._legionName.text = string.Format("[][][{0}[][]] ",  Model.Receiver.LegionName);
                }
                else
                {
                    this._legionName.gameObject.SetActive(false);
                }

                this._playerName.text = String.Format("{0}：",Model.Receiver.Name);
            }
            else
            {
                sendData();
                // [00B0F4] and [-] are NGUI color markup that tint only the translated suffix
                // after the sender's name.
                this._playerName.text = string.Format("{0}[00B0F4]{1}[-]：",Model.Sender.Name,"DuiNiShuo".Translate());
            }
        }
        else
        {
            sendData();
            this._playerName.text = string.Format("{0}：", Model.Sender.Name);
        }
        fillDic();
        // Runs after the VIP sprite was set above, so a closed VIP module hides it whatever the
        // sender's or receiver's level.
        ModuleInfo moduleTemp = GameSystem.Instance.PlayerInfo.ModuleStateList.Find(p => p.Module == Module.VIP && p.State == ModuleState.Close);
        if (moduleTemp != null)
        {
            this._playerVip.gameObject.SetActive(false);
        }

        // Run as a coroutine so the repositioning happens after the texts and visibility changes
        // made here.
        StartCoroutine(this.beginTableRepos());

        // IsEnableShowEffect is cleared once the effect is set up, so calling InitData again on
        // the same model does not play it a second time.
        if (this.Channel == ChatChannelType.Recruitment && this.Model.IsEnableShowEffect)
        {
            EffectController effect = this.gameObject.transform.Find("jianglitexiao").GetComponent<EffectController>();
            RenderQueueManager effMgr = effect.transform.Find("jianglitexiao").GetComponent<RenderQueueManager>();
            effMgr.enabled = true;
            effMgr.OnSetRenderQueueComplete = ()=>{
                effect.Play();
            };
            this.Model.IsEnableShowEffect = false;
            effMgr.enabled = false;
        }

    }

    /// <summary>
    /// Waits for the end of the current frame, then asks the table to lay out its children. The
    /// table's local position is reset to a fixed (10, 6, 0) afterwards.
    /// </summary>
    private IEnumerator beginTableRepos()
    {
        yield return new WaitForEndOfFrame();
        this._layoutTable.BeginReposition();
        this._layoutTable.transform.localPosition = new Vector3(10, 6, 0);
    }

    /// <summary>
    /// Decides which options the popup menu offers from the current state. InviteToTeam is added
    /// only while the local player is in a team. The friend request and legion invite are added
    /// only for other players' messages, the friend request only when the sender is not already a
    /// friend. The legion invite also needs the local player to have a legion and a job of LuBan or
    /// higher. PersonalInfo, Label_SiLiao and Label_PingBi are always added.
    /// </summary>
    private void fillDic()
    {
        this.DicChatTaskCallBack = new Dictionary<string, Action>();
        this.DicChatTaskCallBack.Add("PersonalInfo", this.personalInfoBack);  //个人信息
        if(GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.IsInTeam)
        {
            this.DicChatTaskCallBack.Add("InviteToTeam", this.OnInviteToTeam);  //邀请组队
        }

        //判断是否可以添加好友
        if (this.Model.Sender.UID != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
        {
            PlayerModel templ = GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendsList.Find(p => p.UID == this.Model.Sender.UID);
            if (templ == null)
            {
                this.DicChatTaskCallBack.Add("Message33", this.addFriend);  //发送好友邀请
            }
            if (GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsHasLegion() && GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionJobType >= LegionJobType.LuBan)
            {
                this.DicChatTaskCallBack.Add("军团邀请", () =>
                {
                    GameSystem.Instance.NetworkProxy.CsInvitationJoinLegion(this.Model.Sender.UID);
                });
            }

        }
        DicChatTaskCallBack.Add("Label_SiLiao", this.privateChatBack);  //私聊
        DicChatTaskCallBack.Add("Label_PingBi", this.shieldBack);    //屏蔽

    }

    /// <summary>
    /// 传送其它玩家信息
    /// </summary>
    private void sendData() 
    {
        if (this.Model.Sender.VipLevel > 0)
        {
            this._playerVip.gameObject.SetActive(true);
            this._playerVip.spriteName = "VIP"+ this.Model.Sender.VipLevel;
        }
        else
        {
            this._playerVip.gameObject.SetActive(false);
        }
        if (this.Model.Sender.HaveLegion)
        {
            this._legionName.gameObject.SetActive(true);
            this._legionName.text = string.Format("[][][{0}[][]] ", Model.Sender.LegionName);
        }
        else
        {
            this._legionName.gameObject.SetActive(false);
        }

    }

    #region 邀请组队
    /// <summary>
    /// The team check is repeated because the menu may have been built while the player was in a
    /// team and clicked after they left. The invite sends the current room, match mode and play
    /// mode with the sender as the only invitee.
    /// </summary>
    private void OnInviteToTeam()
    {
        if(GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.IsInTeam)
        {
            int roomID = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurRoomID;

            string invitationMsg = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
            var uidlist = new List<long> { this.Model.Sender.UID };
            MatchMode gameInviteType = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamMatchMode;
            PlayModeType gamePlayType = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamPlayerModeType;

            GameSystem.Instance.NetworkProxy.InviteBattle(roomID, uidlist, GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname, gameInviteType, gamePlayType,GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel, GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId);
        }
    }
    #endregion

    /// <summary>
    /// Calls fillDic again on every open, so the options reflect the friend, team and legion state
    /// at click time rather than at InitData.
    /// </summary>
    private void showPopupList(GameObject go)
    {
        this.fillDic();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.ShowPopupList(PopupListCallType.Chat, this.DicChatTaskCallBack);
    }
    
    //个人信息
    private void personalInfoBack()
    {
        switch (this.Channel)
        {
            case ChatChannelType.None:
            case ChatChannelType.World:
            case ChatChannelType.Legion:
            case ChatChannelType.Team:
            case ChatChannelType.Recruitment:
                GameSystem.Instance.NetworkProxy.GetFriendsList();       //更新列表
                GameSystem.Instance.UIController.LobbyController.MainMenuController.ShowPlayerInformation(Model.Sender.UID);
                break;
            case ChatChannelType.Private:
                if (Model.Sender.UID != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                {
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.ShowPlayerInformation(Model.Sender.UID);
                }
                else
                {
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.ShowPlayerInformation(Model.Receiver.UID);
                }
                break;
        }
    }
 
    //私聊
    private void privateChatBack()
    {
        switch (this.Channel)
        {
            case ChatChannelType.None:
            case ChatChannelType.World:
            case ChatChannelType.Legion:
            case ChatChannelType.Team:
            case ChatChannelType.Recruitment:
                if (Model.Sender.UID != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                {
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.SetPrivateChat(this.Model.Sender);
                }
                else
                {
                    GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("CannotDuiZiJiSiLiao".Translate(), DialogButtons.OK);
                }
                break;
            case ChatChannelType.Private:
                if (Model.Sender.UID != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                {
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.SetPrivateChat(this.Model.Sender);
                }
                else
                {
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.SetPrivateChat(this.Model.Receiver);
                }
                break;
        }
    }

    //屏蔽
    private void shieldBack()
    {
        switch (this.Channel)
        {
            case ChatChannelType.None:
            case ChatChannelType.World:
            case ChatChannelType.Legion:
            case ChatChannelType.Team:
            case ChatChannelType.Recruitment:
                if (Model.Sender.UID != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                {
                    GameSystem.Instance.NetworkProxy.ShieldFriend(this.Model.Sender.UID);
                }
                else
                {
                    GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("CannotPingBiZiJi".Translate(), DialogButtons.OK);
                }
                break;
            case ChatChannelType.Private:
                if (Model.Sender.UID != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                {
                    GameSystem.Instance.NetworkProxy.ShieldFriend(this.Model.Sender.UID);
                }
                else
                {
                    GameSystem.Instance.NetworkProxy.ShieldFriend(this.Model.Receiver.UID);
                }
                break;
        }
    }

    /// <summary>
    ///  发送好友邀请
    /// </summary>
    private void addFriend()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.NetworkProxy.SendAddFriend(this.Model.Sender.UID);
    }

    /// <summary>
    /// The popup's onChange handler. It differs from the callbacks above: PersonalInfo goes through
    /// SendShowPlayerInfo instead of ShowPlayerInformation, and the inner switches have no
    /// Recruitment channel case, so messages on that channel do nothing here.
    /// </summary>
    private void playerOption()
    {
        // IndexOf gives the selected item's position in chatList, which is then treated as a
        // ChatOptionType value.
        int curValeu = this._pop.GetComponent<UIPopupList>().items.IndexOf(this._pop.GetComponent<UIPopupList>().value);
        switch ((ChatOptionType)curValeu)
        {
            case ChatOptionType.PersonalInfo:
                switch (this.Channel)
                {
                    case ChatChannelType.None:
                    case ChatChannelType.World:
                    case ChatChannelType.Legion:
                    case ChatChannelType.Team:
                        GameSystem.Instance.NetworkProxy.GetFriendsList();       //更新列表
                        GameSystem.Instance.NetworkProxy.SendShowPlayerInfo(this.Model.Sender.UID);
                        break;
                    case ChatChannelType.Private:
                        if (Model.Sender.UID != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                        {
                            GameSystem.Instance.NetworkProxy.SendShowPlayerInfo(this.Model.Sender.UID);
                        }
                        else
                        {
                            GameSystem.Instance.NetworkProxy.SendShowPlayerInfo(this.Model.Receiver.UID);
                        }
                        break;
                }
                break;
            // Selecting this option takes no action.
            case ChatOptionType.Recruitment:
             break;
            case ChatOptionType.PrivateChat:
                switch (this.Channel)
                {
                    case ChatChannelType.None:
                    case ChatChannelType.World:
                    case ChatChannelType.Legion:
                    case ChatChannelType.Team:
                        if (Model.Sender.UID != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                        {
                            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.SetPrivateChat(this.Model.Sender);
                        }
                        else
                        {
                            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("CannotDuiZiJiSiLiao".Translate(), DialogButtons.OK);
                        }
                        break;
                    case ChatChannelType.Private:
                        if (Model.Sender.UID != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                        {
                            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.SetPrivateChat(this.Model.Sender);
                        }
                        else
                        {
                            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.SetPrivateChat(this.Model.Receiver);
                        }
                        break;
                }
                break;
            case ChatOptionType.Shield:
                switch (this.Channel)
                {
                    case ChatChannelType.None:
                    case ChatChannelType.World:
                    case ChatChannelType.Legion:
                    case ChatChannelType.Team:
                        if (Model.Sender.UID != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                        {
                            GameSystem.Instance.NetworkProxy.ShieldFriend(this.Model.Sender.UID);
                        }
                        else
                        {
                            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("CannotPingBiZiJi".Translate(), DialogButtons.OK);
                        }
                        break;
                    case ChatChannelType.Private:
                        if (Model.Sender.UID != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                        {
                            GameSystem.Instance.NetworkProxy.ShieldFriend(this.Model.Sender.UID);
                        }
                        else
                        {
                            GameSystem.Instance.NetworkProxy.ShieldFriend(this.Model.Receiver.UID);
                        }
                        break;
                }
                break;
        }
    }
  
    /// <summary>
    /// Only valid after InitData, which assigns _lblContent.
    /// </summary>
    public void SetContent(string str){
        this._lblContent.text = str;
    }

    /// <summary>
    /// Refused with a dialog while the game is in the Matching state; otherwise JoinType is set to
    /// Recruitment before the join request for the model's RoomID is sent.
    /// </summary>
    private void JoinTeam()
    {
        if(GameSystem.Instance.CurrentGameState != GameState.Matching)
        {
            GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.JoinType = InviteListMode.Recruitment;
            GameSystem.Instance.NetworkProxy.JoinTeam(Model.RoomID);
        }
        else
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("MatchingCharTips".Translate(), DialogButtons.OK);
        }
    }

    /// <summary>
    /// Asks the server for the sender's tank when no recent view is recorded. Otherwise it opens
    /// the tank window from the cached ViewTankInfoList entry, and does nothing if that entry is
    /// missing.
    /// </summary>
    private void SeeTalkTankInfo()
    {
        long userID = this.Model.Sender.UID;
        if (this.isSendShowTankInfoToServer(userID))
        {
            GameSystem.Instance.NetworkProxy.CsViewTankInfo(userID);
        }
        else
        {
            TankInfo tankInfo = GameSystem.Instance.PlayerInfo.ViewTankInfoList.Find(p => p.UID == userID);
            if (tankInfo != null)
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.TankInfoWindw.UpdateCurViewTankID(tankInfo);
                GameSystem.Instance.UIController.LobbyController.MainMenuController.TankInfoWindw.NavigateTo();
            }
        }
    }

    /// <summary>
    /// Returns true when the user was never viewed or the last view is at least 15 minutes old by
    /// server time. For example, a view at 10:00 gives false at 10:14 and true at 10:15.
    /// </summary>
    protected bool isSendShowTankInfoToServer(long userID)
    {
        bool issend = false;
        ViewTankInfo viewTankInfo = GameSystem.Instance.PlayerInfo.TankViewList.Find((ViewTankInfo p) => p.ViewedUserID == userID);
        if (viewTankInfo == null)
        {
            issend = true;
        }
        else
        {
            TimeSpan sapnTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow - viewTankInfo.LastViewTime;
            if (sapnTime.TotalMinutes >= 15)
            {
                issend = true;
            }
           
        }
        return issend;
    }
}
