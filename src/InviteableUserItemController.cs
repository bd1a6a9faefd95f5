/*
 * Shows one user in an invite list as a row with a selection toggle, nickname, JuntuanName, tank
 * name and online state. Start runs initUserItem, which looks up the child widgets, hooks a toggle
 * handler and fills the labels from the InviteableUserItem assigned beforehand, so that property
 * must be set before Start. The handler undoes the selection of any user whose level is below the
 * level required by the team's current match mode, and shows a dialog instead. Callers read the
 * final choice through IsChecked; InviteableUserItem itself is a plain data holder.
 */
using System;
using Net.Model;
using UnityEngine;

/// <summary>
/// 可被邀请用户UI
/// </summary>
public class InviteableUserItemController : MonoBehaviour
{
    /// <summary>
    /// Read throughout initUserItem, so it has to be assigned before Unity calls Start.
    /// </summary>
    private InviteableUserItem _inviteableUserItem;
    private UIToggle _toggleSelected;//当前选中的Toggle
    private UILabel _lblUserNickName;
    private UILabel _lblJuntuanName;
    private UILabel _lblTankName;
    private UILabel _lblUserState;
    public InviteableUserItem InviteableUserItem
    {
        get { return _inviteableUserItem; }
        set { _inviteableUserItem = value; }
    }

    /// <summary>
    /// Returns false until Start has found the toggle, because a missing Unity object tests false;
    /// after that it reports the toggle value.
    /// </summary>
    public bool IsChecked()
    {
        bool isChecked = false;
        if( _toggleSelected )
        {
            isChecked = _toggleSelected.value;
        }
        return isChecked;
    }

    private void Start()
    {
        initUserItem();
    }

    /// <summary>
    /// Flipping the value here fires the onChange handler added in initUserItem, so a click on a
    /// user whose level is too low is undone at once.
    /// </summary>
    void OnClick()
    {
        _toggleSelected.value = !_toggleSelected.value;
    }
    /// <summary>
    /// 初始化UserItem信息、
    /// </summary>
    private void initUserItem()
    {
        _toggleSelected = transform.Find("Select/Toggle").GetComponent<UIToggle>();
        EventDelegate.Add(_toggleSelected.onChange,()=>
        {
            if(_toggleSelected.value )
            {
                // The play model is the entry whose modelType and pvType equal the team's current
                // match mode and player mode type; if no entry matches, no level check is made.
                t_playmodel_templete matchModel = GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find(p => p.modelType == (int)GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamMatchMode && p.pvType == (int)GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamPlayerModeType);
                // The comparison is strict: with level_need 10, a level 9 user is rejected while a
                // level 10 user stays selected.
                if(matchModel != null && this.InviteableUserItem.UserLevel < matchModel.level_need)//判断等级是否符合
                {
                    // Clearing the toggle fires the handler again, but the handler does nothing
                    // when the value is false.
                    _toggleSelected.value = false;
                    string tipsContent = string.Format("inviteTips".Translate(), InviteableUserItem.UserNickName, matchModel.title.Translate());
                    GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(tipsContent, DialogButtons.OK);
                }
            }
        }
        );
        _lblUserNickName = transform.Find("Name/Label").GetComponent<UILabel>();
        _lblJuntuanName = transform.Find("Juntuan/Label").GetComponent<UILabel>();
        _lblTankName = transform.Find("Tankname/Label").GetComponent<UILabel>();
        _lblUserState = transform.Find("State/Label").GetComponent<UILabel>();
        // Starts every row unselected; the handler ignores false, so no dialog appears here.
        _toggleSelected.value = false;

        // The platform name is appended only when the flag is set and the name is non-empty; every
        // other case shows the bare nickname.
        if (this.InviteableUserItem.IsShowPlatformName)
        {
            if (!string.IsNullOrEmpty(this.InviteableUserItem.PlatformName) && this.InviteableUserItem.PlatformName.Length > 0)
            {
                _lblUserNickName.text = string.Format("{0}[][][{1}[][]]", this.InviteableUserItem.UserNickName, this.InviteableUserItem.PlatformName, this.InviteableUserItem.PlatformName);
            }
            else
            {
                _lblUserNickName.text = this.InviteableUserItem.UserNickName;
            }
        }
        else
        {
            _lblUserNickName.text = this.InviteableUserItem.UserNickName;
        }

        _lblJuntuanName.text =this.InviteableUserItem.JuntuanName;
        // The tank name comes from the player tank template with the equipped template ID, turned
        // into display text through its name key.
        string tankNameKey = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(l => l.id == this.InviteableUserItem.EquippedTankTemplateID).GetTankNameKey();
        _lblTankName.text = GameSystem.Instance.ResourseManager.GetGameWordValue(tankNameKey);
        // None and any unlisted state leave the label with the text it already had.
        switch (this.InviteableUserItem.FriendState)
        {
            case FriendState.None:
                break;
            case FriendState.Offline:
                _lblUserState.text = "State_Offline".Translate();
                break;
            case FriendState.OnLine:
                _lblUserState.text = "State_OnLine".Translate();
                break;
            case FriendState.Battle:
                _lblUserState.text = "State_Battle".Translate();
                break;
            default:
                break;
        }
    }
}

/// <summary>
/// Plain data for one invitable user, filled by whoever builds the list; nothing here validates the
/// values.
/// </summary>
public class InviteableUserItem
{
    private InviteListMode _inviteListMode;
    private Int64 _userID;
    private string _userNickName;
    private Int32 _userLevel;
    private Int32 _equippedTankTemplateID;
    private string _juntuanName;
    private FriendState _friendState;

    private bool _isShowPlatformName;
    private string _platformName;
    /// <summary>
    /// 到哪个模块邀请用户
    /// </summary>
    public InviteListMode InviteListMode
    {
        get { return _inviteListMode; }
        set { _inviteListMode = value; }
    }


    public Int64 UserID
    {
        get { return _userID; }
        set { _userID = value; }
    }


    public string UserNickName
    {
        get { return _userNickName; }
        set { _userNickName = value; }
    }


    public Int32 UserLevel
    {
        get { return _userLevel; }
        set { _userLevel = value; }
    }


    public Int32 EquippedTankTemplateID
    {
        get { return _equippedTankTemplateID; }
        set { _equippedTankTemplateID = value; }
    }


    public string JuntuanName
    {
        get { return _juntuanName; }
        set { _juntuanName = value; }
    }


    public FriendState FriendState
    {
        get { return _friendState; }
        set { _friendState = value; }
    }

    public bool IsShowPlatformName
    {
        get { return _isShowPlatformName; }
        set { _isShowPlatformName = value; }
    }

    public string PlatformName
    {
        get { return _platformName; }
        set { _platformName = value; }
    }
}
