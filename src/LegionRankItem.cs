/*
 * Shows one row of the legion ranking from a LegionRankDataItem: rank, member count against the
 * "legion_num" game parameter, legion icon, name and score. Init needs LegionRankDataItem set
 * first. It registers no click handler, so legion rows have no action menu.
 */
using UnityEngine;

public class LegionRankItem : RankItemBase
{
    public LegionRankDataItem LegionRankDataItem;

    private UITable _tbItem;
    private UILabel _lblRank;//军衔
    private UISprite _spRankIcon;
    private UISprite _spLegionIcon;//军团图标
    private UILabel _lblLegionName;//军团名字
    private UILabel _lblHonner;//荣誉
    private UILabel _lblLadder;
    private UILabel _lblJunGong;
    private UILabel _lblLegionPersonNumber;
   
    public override void Init()
    {
        _lblRank = transform.Find("Table/LabelRank").GetComponent<UILabel>();
        _spRankIcon = _lblRank.transform.Find("Sprite").GetComponent<UISprite>();
        _spRankIcon.gameObject.SetActive(false);

        _lblRank.text = string.Empty;

        // Ranks 1 to 3 show a medal sprite; other values, including 0, appear as plain numbers.
        switch (LegionRankDataItem.RankingIndex)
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
                _lblRank.text = LegionRankDataItem.RankingIndex.ToString();
                break;
        }

        _lblLegionPersonNumber = transform.Find("Table/lblMemberCount").GetComponent<UILabel>();
        _spLegionIcon = transform.Find("Table/Legion/SpriteIcon").GetComponent<UISprite>();
        _lblLegionName = transform.Find("Table/Legion/LblLegionName").GetComponent<UILabel>();
        _lblHonner = transform.Find("Table/Honor/LabelHonor").GetComponent<UILabel>();

        // The second number is the "legion_num" game parameter, read as a string. For example, 18
        // members with a value of "30" shows "18/30".
        _lblLegionPersonNumber.text = string.Format("{0}/{1}", LegionRankDataItem.LegionMemberCount, GameSystem.Instance.ResourseManager.GetGameParamStringValue("legion_num"));
        // The icon object is never activated or hidden here, so it keeps the visibility set in the
        // prefab.
        _spLegionIcon.spriteName = LegionRankDataItem.LegionIcon;
        _lblLegionName.text = LegionRankDataItem.LegionName;
        _lblHonner.text = LegionRankDataItem.Score.ToString();
    }
   
}
