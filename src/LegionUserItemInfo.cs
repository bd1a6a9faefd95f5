/*
 * A MonoBehaviour row for one legion member in a member list. The caller assigns
 * LegionUserItemInfoModel, subscribes to the public Action fields and then calls Init. Init caches
 * the row's labels and buttons, wires the click handlers and fills the row from the model. The
 * view button passes the row itself to OnViewLegionUserDetailInfo. The manage button builds a
 * popup menu from the rights for the row's job type, and each menu choice ends in OnChangeUserJob
 * or OnKickUser carrying this row's UserID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LegionUserItemInfo : MonoBehaviour
{
    /// <summary>
    /// Receives the whole row so the handler can read its model and UserID.
    /// </summary>
    public Action<LegionUserItemInfo> OnViewLegionUserDetailInfo;

    public Action<long> OnKickUser;

    public Action<long, LegionJobType> OnChangeUserJob;

    /// <summary>
    /// Copied from the model in initData; the action callbacks send this value rather than
    /// re-reading the model.
    /// </summary>
    private long _userID;

    /// <summary>
    /// Zero-based position in the list; it is shown one-based.
    /// </summary>
    private int _legionUserIndex;

    private UILabel _lblUserIndex;

    private UILabel _lblUserOnlineState;

    private UILabel _lblUserLevel;

    private UILabel _lblLegionUserName;

    private UILabel _lblLegionUserJob;

    private UILabel _lblLegionUserHonor;

    private UIButton _btnViewUserDetailInfo;

    private UIButton _btnMangage;

    private LegionUserItemInfoModel _legionUserItemInfoModel;

    public long UserID
    {
        get
        {
            return this._userID;
        }
        set
        {
            this._userID = value;
        }
    }

    public LegionUserItemInfoModel LegionUserItemInfoModel
    {
        get
        {
            return this._legionUserItemInfoModel;
        }
        set
        {
            this._legionUserItemInfoModel = value;
        }
    }

    /// <summary>
    /// LegionUserItemInfoModel must already be set, because initData reads it straight away. The
    /// child paths must exist under this row's transform, or Find returns null and GetComponent
    /// fails.
    /// </summary>
    public void Init(int legionUserIndex)
    {
        this._legionUserIndex = legionUserIndex;
        this._lblUserIndex = base.transform.Find("Table/LabelRank").GetComponent<UILabel>();
        this._lblUserOnlineState = base.transform.Find("Table/LabelOnline").GetComponent<UILabel>();
        this._lblUserLevel = base.transform.Find("Table/LabelLevel").GetComponent<UILabel>();
        this._lblLegionUserName = base.transform.Find("Table/LabelPlayerName").GetComponent<UILabel>();
        this._lblLegionUserJob = base.transform.Find("Table/Job/LabelJob").GetComponent<UILabel>();
        this._lblLegionUserHonor = base.transform.Find("Table/Honor/LabelHonor").GetComponent<UILabel>();
        this._btnViewUserDetailInfo = base.transform.Find("Table/View/BtnView").GetComponent<UIButton>();
        this._btnMangage = base.transform.Find("Table/Job/BtnMange").GetComponent<UIButton>();
        this._btnViewUserDetailInfo.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(this._btnViewUserDetailInfo.onClick, new EventDelegate.Callback(this.onViewUserDetailInfo));
        EventDelegate.Set(this._btnMangage.onClick, new EventDelegate.Callback(this.showPopupListMeun));
        // Runs after the label and button fields are assigned, since initData writes into them.
        this.initData();
    }

    private void initData()
    {
        // Index 0 gives the object name "LegionUser_1" and the rank label "1".
        base.gameObject.name = "LegionUser_" + (this._legionUserIndex + 1);
        this.UserID = this.LegionUserItemInfoModel.UserID;
        this._lblUserIndex.text = (this._legionUserIndex + 1).ToString();
        this._lblUserOnlineState.text = GameSystem.Instance.CommonService.GetOnlineStateText(this.LegionUserItemInfoModel.OnlineState);
        this._lblUserLevel.text = "LV." + this.LegionUserItemInfoModel.UserLevel;
        this._lblLegionUserName.text = this.LegionUserItemInfoModel.UserNickName.ToString();
        this._lblLegionUserJob.text = GameSystem.Instance.CommonService.GetLegionJobTypeText(this.LegionUserItemInfoModel.LegionJobType);
        this._lblLegionUserHonor.text = this.LegionUserItemInfoModel.UserHonor.ToString();
        // The rights are looked up from the displayed member's own LegionJobType and sorted by
        // their integer enum value. Here only the count of the list is used.
        List<LegionRight> list = GameSystem.Instance.LegionRightManager.GetLegionRight(this.LegionUserItemInfoModel.LegionJobType).SortByCustom(new Func<LegionRight, LegionRight, int>[]
        {
            (LegionRight x, LegionRight y) => ((int)x).CompareTo((int)y)
        });
        // The manage button appears only when that job type has at least one right and the row is
        // not the logged-in player. An empty rights list, or the player's own row, hides it.
        if (list.Count > 0 && GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID != this.LegionUserItemInfoModel.UserID)
        {
            this._btnMangage.gameObject.SetActive(true);
            return;
        }
        this._btnMangage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Nothing happens if no handler is subscribed.
    /// </summary>
    private void onViewUserDetailInfo()
    {
        if (this.OnViewLegionUserDetailInfo != null)
        {
            this.OnViewLegionUserDetailInfo(this);
        }
    }

    /// <summary>
    /// Builds a map from display text to action and hands it to the popup list. Dictionary.Add
    /// throws if two rights produce the same display text.
    /// </summary>
    private void showPopupListMeun()
    {
        Dictionary<string, Action> dictionary = new Dictionary<string, Action>();
        List<LegionRight> list = GameSystem.Instance.LegionRightManager.GetLegionRight(this.LegionUserItemInfoModel.LegionJobType).SortByCustom(new Func<LegionRight, LegionRight, int>[]
        {
            (LegionRight x, LegionRight y) => ((int)x).CompareTo((int)y)
        });
        for (int i = 0; i < list.Count; i++)
        {
            LegionRight legionRight = list[i];
            LegionRight legionRight2 = legionRight;
            switch (legionRight2)
            {
            // These five rights each map through GetLegionJob to the job the member would be
            // given.
            case LegionRight.设置为普通成员:
            case LegionRight.设置为高阶成员:
            case LegionRight.设置为参谋长:
            case LegionRight.设置为副团长:
            case LegionRight.设置为军团长:
            {
                // Declared inside the loop, so each menu closure keeps its own job value.
                LegionJobType jobType = GameSystem.Instance.CommonService.GetLegionJob(list[i]);
                dictionary.Add(GameSystem.Instance.CommonService.GetLegionRightText(list[i]), delegate
                {
                    // Choosing LegionJobType.军团长 first shows a Yes/No dialog with the member's
                    // nickname formatted into the translated "AssignmentLegion" text. The job
                    // change is sent only on Yes.
                    if (jobType == LegionJobType.军团长)
                    {
                        string text = "AssignmentLegion".Translate();
                        text = string.Format(text, this.LegionUserItemInfoModel.UserNickName);
                        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(text, DialogButtons.YesNo, delegate(DialogResult dialogResult)
                        {
                            if (dialogResult == DialogResult.Yes)
                            {
                                this.OnChangeUserJob.Execute(this.UserID, jobType);
                            }
                        }, true);
                        return;
                    }
                    this.OnChangeUserJob.Execute(this.UserID, jobType);
                });
                continue;
            }
            default:
            {
                // Any right that is neither a job-setting case nor 踢出军团 adds no menu entry.
                if (legionRight2 == LegionRight.踢出军团)
                {
                    dictionary.Add(GameSystem.Instance.CommonService.GetLegionRightText(list[i]), delegate
                    {
                        this.OnKickUser.Execute(this.UserID);
                    });
                    continue;
                }
                continue;
            }
            }
        }
        GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.ShowPopupList(dictionary);
    }
}
