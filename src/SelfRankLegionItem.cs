/*
 * Fills in the current player's legion row for the legion ranking from a LegionRankDataItem: rank,
 * legion icon and name, score, and member count against the "legion_num" game parameter. This Init
 * overrides the base one, so it also runs when called through a SelfRankItem reference.
 */
using UnityEngine;

public class SelfRankLegionItem : SelfRankItem
{
    public LegionRankDataItem LegionRankDataItem;
    private UILabel _lblRank;
    private UISprite _spRankIcon;
    private UILabel _lblLevel;
    private UILabel _lblName;
    private UISprite _spLegionIcon;
    private UILabel _lblLegionName;
    private UILabel _lblHonor;
    private UILabel _lblLegionNum;
    
    public override void Init(RankDataItem rankDataItem)
    {
        // Any other RankDataItem type makes this null, and the switch below then throws.
        LegionRankDataItem = rankDataItem as LegionRankDataItem;

        _lblRank = transform.Find("Table/LabelRank").GetComponent<UILabel>();
        _spRankIcon = _lblRank.transform.Find("Sprite").GetComponent<UISprite>();
        _spRankIcon.gameObject.SetActive(false);
        _lblRank.text = string.Empty;

        _spLegionIcon = transform.Find("Table/Legion/SpriteIcon").GetComponent<UISprite>();
        _spLegionIcon.gameObject.SetActive(false);

        _lblLegionName = transform.Find("Table/Legion/LabelLegionName").GetComponent<UILabel>();
        _lblHonor = transform.Find("Table/Honor/LabelHonor").GetComponent<UILabel>();

        // Ranks 1 to 3 show medal sprites. -1 shows "10000+", -2 a dash, and -3 the translated
        // NotInRanking text; other values print as numbers.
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

            case -1:
                _lblRank.text = "10000+";
                break;

            case -2:
                _lblRank.text = "——";
                break;

            case -3:
                _lblRank.text = "NotInRanking".Translate();
                break;

            default:
                _lblRank.text = LegionRankDataItem.RankingIndex.ToString();
                break;
        }

        // A LegionID of 0 hides the icon and blanks the name. Any other ID shows both, with the
        // icon chosen by sprite name.
        if (LegionRankDataItem.LegionID != 0)
        {
            _spLegionIcon.gameObject.SetActive(true);
            _spLegionIcon.spriteName = LegionRankDataItem.LegionIcon;
            _lblLegionName.text = LegionRankDataItem.LegionName.ToString();
        }
        else
        {
            _spLegionIcon.gameObject.SetActive(false);
            _lblLegionName.text = string.Empty;
        }

        _lblHonor.text = LegionRankDataItem.Score.ToString();

        _lblLegionNum = transform.Find("Table/LabelNum").GetComponent<UILabel>();
        // Shows the member count over the "legion_num" game parameter string; for example, 8
        // members and "30" show "8/30".
        _lblLegionNum.text = string.Format("{0}/{1}", LegionRankDataItem.LegionMemberCount, GameSystem.Instance.ResourseManager.GetGameParamStringValue("legion_num"));
    }
}
