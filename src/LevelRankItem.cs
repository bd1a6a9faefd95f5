/*
 * Shows one row of the level ranking from a LevelRankDataItem: rank, name, level and legion name,
 * with the same click menu as the honor rows. Init needs LevelRankDataItem assigned first. It
 * fills in the rank, then lets updateGlobalRankUserName choose the name text from a player-wide
 * ranking flag and the row's platform name. The Bg click handler rebuilds a label-to-action
 * dictionary on every click and passes it to the shared popup menu. The menu entries call
 * RankItemBase actions for this row's user.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelRankItem : RankItemBase
{
    public LevelRankDataItem LevelRankDataItem;

    private UILabel _lblRank;
    private UISprite _spRankIcon;
    private UILabel _lblLevel;
    private UILabel _lblName;
    private UISprite _spLegionIcon;
    private UILabel _lblLegionName;
    private UILabel _lblLadder;
    private UILabel _lblJunGong;
    private UILabel _lblLegionPersonNumber;
    private Dictionary<string, Action> DicRankingCallBack = new Dictionary<string, Action>();

    public override void Init()
    {
        _lblRank = transform.Find("Table/LabelRank").GetComponent<UILabel>();
        _spRankIcon = _lblRank.transform.Find("Sprite").GetComponent<UISprite>();
        _spRankIcon.gameObject.SetActive(false);
        _lblLevel = transform.Find("Table/LabelLevel").GetComponent<UILabel>();
        _lblName = transform.Find("Table/LabelName").GetComponent<UILabel>();
        UIEventListener.Get(transform.Find("Bg").gameObject).onClick = showPopupList;

        _lblRank.text = string.Empty;

        // Ranks 1 to 3 show a medal sprite; any other value is printed, so 4 shows "4".
        switch (LevelRankDataItem.RankingIndex)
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
                _lblRank.text = LevelRankDataItem.RankingIndex.ToString();
                break;
        }
        // Must come after the _lblName lookup above, because it writes into that label.
        updateGlobalRankUserName();
        _lblLevel.text = string.Format("LV.{0}", LevelRankDataItem.Level);
        _spLegionIcon = transform.Find("Table/Legion/SpriteIcon").GetComponent<UISprite>();
        // The legion icon is always hidden for level rows; only the legion name is shown.
        _spLegionIcon.gameObject.SetActive(false);
        _lblLegionName = transform.Find("Table/Legion/LabelLegionName").GetComponent<UILabel>();

        _lblLegionName.text = LevelRankDataItem.LegionName;
    }

    private void showPopupList(GameObject go)
    {
        // Required before re-adding, because Dictionary.Add throws if a label from the previous
        // click is still present.
        DicRankingCallBack.Clear();
        DicRankingCallBack.Add("PersonalInfo".Translate(), () =>
            {
                viewPlayerInfo(LevelRankDataItem.UserID);
            }
        );
        DicRankingCallBack.Add("TankInfo".Translate(), () =>
        {
            viewTankInfo(LevelRankDataItem.UserID);
        }
       );
        DicRankingCallBack.Add("Label_JiaWeiFriend".Translate(), () =>
        {
            addFriend(LevelRankDataItem.UserID);
        }
      );
        DicRankingCallBack.Add("Label_SiLiao".Translate(), () =>
        {
            siLiao(LevelRankDataItem.UserID, LevelRankDataItem.UserName, LevelRankDataItem.LegionName);
        }
     );

        GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.ShowPopupList(PopupListCallType.Ladder, DicRankingCallBack);
    }

    /// <summary>
    /// Sets the name label to the user name alone, or to the user name combined with the platform
    /// name. The combined form is used only when the player's ranking info asks for platform names
    /// and this row has a non-empty PlatformName.
    /// </summary>
    private void updateGlobalRankUserName()
    { 
        if (GameSystem.Instance.PlayerInfo.PlayerRankingInfo.IsShowPlatformName)
        {
            if (!string.IsNullOrEmpty(LevelRankDataItem.PlatformName) && LevelRankDataItem.PlatformName.Length > 0)
            {
                _lblName.text = string.Format("{0}[][][{1}[][]]", LevelRankDataItem.UserName, LevelRankDataItem.PlatformName);
            }
            else
            {
                _lblName.text = LevelRankDataItem.UserName;
            }
        }
        else
        {
            _lblName.text = LevelRankDataItem.UserName;
        }
    }
}
