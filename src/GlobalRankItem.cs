/*
 * Fills one row of the global ranking list from a GlobalRankDataItem and offers per-player actions
 * when the row's background is clicked. Init must run after GlobalRankDataItem is assigned,
 * because it looks up the row's child widgets and writes rank, name, level, score and legion name
 * from that data in one pass. Each click builds a fresh label-to-action dictionary and hands it to
 * the shared popup list menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GlobalRankItem : RankItemBase
{

    public GlobalRankDataItem GlobalRankDataItem;

    private UITable _tbItem;

    private UILabel _lblRank;

    private UISprite _spRankIcon;

    private UILabel _lblLevel;

    private UILabel _lblName;

    private UISprite _spLegionIcon;

    private UILabel _lblLegionName;

    private UILabel _lblHonner;

    private UILabel _lblLadder;

    private UILabel _lblJunGong;

    private UILabel _lblLegionPersonNumber;

    /// <summary>
    /// Maps translated menu labels to actions; it is rebuilt on every click, so each closure reads
    /// the GlobalRankDataItem current at that moment.
    /// </summary>
    private Dictionary<string, Action> DicRankingCallBack = new Dictionary<string, Action>();

    public override void Init()
    {
        _lblRank = transform.Find("Table/LabelRank").GetComponent<UILabel>();
        _spRankIcon = _lblRank.transform.Find("Sprite").GetComponent<UISprite>();
        _spRankIcon.gameObject.SetActive(false);

        _lblLevel = transform.Find("Table/LabelLevel").GetComponent<UILabel>();
        _lblName = transform.Find("Table/LabelName").GetComponent<UILabel>();

        UIEventListener.Get(transform.Find("Bg").gameObject).onClick = showPopupList;

        // The label is blanked first because ranks 1 to 3 show only a sprite; e.g. RankingIndex 2
        // shows sprite LadderRank2 with an empty label, while 7 shows the text 7 and leaves the
        // sprite hidden.
        _lblRank.text = string.Empty;

        switch (GlobalRankDataItem.RankingIndex)
        {
            case 1:
                _spRankIcon.gameObject.SetActive(true);
                _spRankIcon.spriteName = "LadderRank1";
                break;
            case 2:
                _spRankIcon.gameObject.SetActive(true);
                _spRankIcon.spriteName = "LadderRank2";
                break;
            case 3:
                _spRankIcon.gameObject.SetActive(true);
                _spRankIcon.spriteName = "LadderRank3";
                break;
            default:
                _lblRank.text = GlobalRankDataItem.RankingIndex.ToString();
                break;
        }

        updateGlobalRankUserName();

        _lblLevel.text = string.Format("LV.{0}", GlobalRankDataItem.Level);

        _spLegionIcon = transform.Find("Table/Legion/SpriteIcon").GetComponent<UISprite>();
        _spLegionIcon.gameObject.SetActive(false);
        _lblLegionName = transform.Find("Table/Legion/LabelLegionName").GetComponent<UILabel>();
        _lblHonner = transform.Find("Table/Honor/LabelHonor").GetComponent<UILabel>();
        _lblHonner.text = GlobalRankDataItem.Score.ToString();
        _lblLegionName.text = GlobalRankDataItem.LegionName;

    }

    #region UI显示交互
    private void showPopupList(GameObject go)
    {
        // Cleared before adding because Dictionary.Add throws on a key that is already present;
        // for the same reason, two entries whose translations are equal would throw.
        DicRankingCallBack.Clear();
        DicRankingCallBack.Add("PersonalInfo".Translate(), () =>
        {
            viewPlayerInfo(GlobalRankDataItem.UserID);
        });
        DicRankingCallBack.Add("TankInfo".Translate(), () =>
        {
            viewTankInfo(GlobalRankDataItem.UserID);
        });
        DicRankingCallBack.Add("Label_JiaWeiFriend".Translate(), () =>
        {
            addFriend(GlobalRankDataItem.UserID);
        });
        DicRankingCallBack.Add("Label_SiLiao".Translate(), () =>
        {
            siLiao(GlobalRankDataItem.UserID, GlobalRankDataItem.UserName, GlobalRankDataItem.LegionName);
        });


        GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.ShowPopupList(PopupListCallType.Ladder, DicRankingCallBack);
    }
    #endregion

    #region function

    /// <summary>
    /// 更新全球排行的单位UI中的玩家名称
    /// </summary>
    private void updateGlobalRankUserName()
    {
        // The platform name is appended only when the player's ranking settings enable it and this
        // entry has a non-empty platform name; every other case shows the bare user name.
        if (GameSystem.Instance.PlayerInfo.PlayerRankingInfo.IsShowPlatformName)
        {
            if (!string.IsNullOrEmpty(GlobalRankDataItem.PlatformName) && GlobalRankDataItem.PlatformName.Length > 0)
            {
                _lblName.text = string.Format("{0}[][][{1}[][]]", GlobalRankDataItem.UserName, GlobalRankDataItem.PlatformName);
            }
            else
            {
                _lblName.text = GlobalRankDataItem.UserName;
            }
        }
        else
        {
            _lblName.text = GlobalRankDataItem.UserName;
        }
    }
    #endregion
}
