/*
 * Shows one row of the ladder ranking from a LadderRankDataItem: rank, user level, name, ladder
 * tier and exploit value, plus a click menu. Init needs LadderRankDataItem assigned first. It
 * builds the tier text by matching ExploitTemplateID against the exploit template table in base
 * data. Clicking the Bg child rebuilds a label-to-action dictionary and passes it to the shared
 * popup menu. The menu entries call RankItemBase actions, with ladder information in place of
 * personal information.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Net.Model;

public class LadderRankItem : RankItemBase
{
    public LadderRankDataItem LadderRankDataItem;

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

        // The top three ranks get a medal sprite and keep the empty label set above. Other values
        // are printed; for example, 12 shows "12".
        switch (LadderRankDataItem.RankingIndex)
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
                _lblRank.text = LadderRankDataItem.RankingIndex.ToString();
                break;
        }
        _lblLevel.text = string.Format("LV.{0}", LadderRankDataItem.UserLevel);

        _lblName.text = LadderRankDataItem.UserName;

        _lblLadder = transform.Find("Table/LabelLadder").GetComponent<UILabel>();
        _lblJunGong = transform.Find("Table/LabelJunGong").GetComponent<UILabel>();

        // Linear search of the template list; the first template whose id equals ExploitTemplateID
        // is used.
        t_exploit_templete t = GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List.Find(p => p.id == LadderRankDataItem.ExploitTemplateID);
        // With no matching template, the ladder label keeps whatever text the prefab had.
        if (t != null)
        {
            // The tier text is the translated division name and the translated level name joined
            // by a middle dot.
            _lblLadder.text = string.Format("{0}·{1}", t.duan_name.Translate(), t.level_name.Translate());
        }

        _lblJunGong.text = LadderRankDataItem.ExploitValue.ToString();
    }

    private void showPopupList(GameObject go)
    {
        // Must run before the Adds, because Dictionary.Add throws on a label left over from an
        // earlier click.
        DicRankingCallBack.Clear();
        DicRankingCallBack.Add("ladder_information".Translate(), () =>
            {
                viewLadderInfo(LadderRankDataItem.UserID);
            }
        );
        DicRankingCallBack.Add("TankInfo".Translate(), () =>
        {
            viewTankInfo(LadderRankDataItem.UserID);
        }
      );
        DicRankingCallBack.Add("Label_JiaWeiFriend".Translate(), () =>
        {
            addFriend(LadderRankDataItem.UserID);
        }
     );
        DicRankingCallBack.Add("Label_SiLiao".Translate(), () =>
        {
            // Ladder data carries no legion, so the private chat target gets an empty legion name.
            siLiao(LadderRankDataItem.UserID, LadderRankDataItem.UserName, string.Empty);
        }
     );

        GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.ShowPopupList(PopupListCallType.Ladder, DicRankingCallBack);
    }

}
