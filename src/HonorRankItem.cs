/*
 * Shows one row of the honor ranking from a HonorRankDataItem and opens a per-player action menu
 * when the row's background is clicked. Init must run after HonorRankDataItem is set. It looks up
 * the child widgets, fills in rank, level, name, honor score and legion name, and wires the click
 * handler. On each click the handler rebuilds a label-to-action dictionary and passes it to the
 * shared popup menu. The menu entries call the player actions inherited from RankItemBase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HonorRankItem : RankItemBase
{
    public HonorRankDataItem HonorRankDataItem;

    private UITable _tbItem;
    private UILabel _lblRank;//军衔
    private UISprite _spRankIcon;
    private UILabel _lblLevel;//等级
    private UILabel _lblName;
    private UISprite _spLegionIcon;//军团图标
    private UILabel _lblLegionName;//军团名字
    private UILabel _lblHonner;//荣誉
    private UILabel _lblLadder;
    private UILabel _lblJunGong;
    private UILabel _lblLegionPersonNumber;
    /// <summary>
    /// Maps each translated menu label to its action. The same instance is reused across clicks and
    /// emptied before every rebuild.
    /// </summary>
    private Dictionary<string, Action> DicRankingCallBack = new Dictionary<string, Action>();
    
    public override void Init()
    {
        // Every Find path must exist under this row's prefab; otherwise GetComponent is called on
        // null and Init throws.
        _lblRank = transform.Find("Table/LabelRank").GetComponent<UILabel>();
        _spRankIcon = _lblRank.transform.Find("Sprite").GetComponent<UISprite>();
        _spRankIcon.gameObject.SetActive(false);
        _lblLevel = transform.Find("Table/LabelLevel").GetComponent<UILabel>();
        _lblName = transform.Find("Table/LabelName").GetComponent<UILabel>();
        // Only the Bg child receives clicks, and the handler ignores which object was clicked.
        UIEventListener.Get(transform.Find("Bg").gameObject).onClick = showPopupList;

        _lblRank.text = string.Empty;

        // Ranks 1 to 3 show a medal sprite with an empty label. Any other value, including 0 or a
        // negative, is printed as a number; for example, 7 shows "7".
        switch (HonorRankDataItem.RankingIndex)
        {
            case 1:
                _spRankIcon.gameObject.SetActive(true);
                _spRankIcon.spriteName = "LadderRank1";
                _lblRank.text = string.Empty;
                break;

            case 2:
                _spRankIcon.gameObject.SetActive(true);
                _spRankIcon.spriteName = "LadderRank2";
                _lblRank.text = string.Empty;
                break;

            case 3:
                _spRankIcon.gameObject.SetActive(true);
                _spRankIcon.spriteName = "LadderRank3";
                _lblRank.text = string.Empty;
                break;

            default:
                _lblRank.text = HonorRankDataItem.RankingIndex.ToString();
                break;
        }
        _lblLevel.text = string.Format("LV.{0}", HonorRankDataItem.Level);

        _lblName.text = HonorRankDataItem.UserName;

        _spLegionIcon = transform.Find("Table/Legion/SpriteIcon").GetComponent<UISprite>();
        _spLegionIcon.gameObject.SetActive(false);

        _lblLegionName = transform.Find("Table/Legion/LabelLegionName").GetComponent<UILabel>();

        _lblHonner = transform.Find("Table/Honor/LabelHonor").GetComponent<UILabel>();
        _lblHonner.text = HonorRankDataItem.Score.ToString();

        _lblLegionName.text = HonorRankDataItem.LegionName;
    }

    private void showPopupList(GameObject go)
    {
        // Clearing first is required because Dictionary.Add throws on an existing key, so a second
        // click would fail without it. Two labels that translate to the same text would also make
        // Add throw.
        DicRankingCallBack.Clear();
        DicRankingCallBack.Add("PersonalInfo".Translate(), () =>
            {
                // Each lambda reads HonorRankDataItem when its entry is chosen, not when the menu
                // is built.
                viewPlayerInfo(HonorRankDataItem.UserID);
            }
        );
        DicRankingCallBack.Add("TankInfo".Translate(), () =>
        {
            viewTankInfo(HonorRankDataItem.UserID);
        }
       );
        DicRankingCallBack.Add("Label_JiaWeiFriend".Translate(), () =>
        {
            addFriend(HonorRankDataItem.UserID);
        }
      );
        DicRankingCallBack.Add("Label_SiLiao".Translate(), () =>
        {
            siLiao(HonorRankDataItem.UserID, HonorRankDataItem.UserName, HonorRankDataItem.LegionName);
        }
     );

        GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.ShowPopupList(PopupListCallType.Ladder, DicRankingCallBack);
    }
   

}
