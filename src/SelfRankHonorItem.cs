/*
 * Fills in the current player's own row for the honor ranking from a HonorRankDataItem: rank,
 * legion name, honor score, level and name. It uses the same layout as the global self row but
 * never adds a platform name.
 */
using UnityEngine;

public class SelfRankHonorItem : SelfRankItem
{
    public HonorRankDataItem HonorRankDataItem;
    private UILabel _lblRank;
    private UISprite _spRankIcon;
    private UILabel _lblLevel;
    private UILabel _lblName;
    private UISprite _spLegionIcon;
    private UILabel _lblLegionName;
    private UILabel _lblHonor;
    private UILabel _lblLegionNum;

    public void Init(RankDataItem rankDataItem)
    {
        // An argument of any other type leaves this field null, and the switch below then throws.
        HonorRankDataItem = rankDataItem as HonorRankDataItem;
        
        _lblRank = transform.Find("Table/LabelRank").GetComponent<UILabel>();
        _spRankIcon = _lblRank.transform.Find("Sprite").GetComponent<UISprite>();
        _spRankIcon.gameObject.SetActive(false);

        _lblRank.text = string.Empty;

        _spLegionIcon = transform.Find("Table/Legion/SpriteIcon").GetComponent<UISprite>();
        // The legion icon is always hidden in this row, whatever the legion name is.
        _spLegionIcon.gameObject.SetActive(false);

        _lblLegionName = transform.Find("Table/Legion/LabelLegionName").GetComponent<UILabel>();

        _lblHonor = transform.Find("Table/Honor/LabelHonor").GetComponent<UILabel>();

        // Ranks 1 to 3 show medal sprites. -1 shows "10000+", -2 a dash, and -3 the translated
        // NotInRanking text; anything else prints as a number.
        switch (HonorRankDataItem.RankingIndex)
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
                _lblRank.text = HonorRankDataItem.RankingIndex.ToString();
                break;
        }

        _lblLegionName.text = HonorRankDataItem.LegionName;
        _lblHonor.text = HonorRankDataItem.Score.ToString();

        // The name and level labels are looked up after the rank and legion fields are written, so
        // a missing path here fails only after those labels are filled.
        _lblName = transform.Find("Table/LabelPlayerName").GetComponent<UILabel>();
        _lblLevel = transform.Find("Table/LabelLevel").GetComponent<UILabel>();
        _lblLevel.text = string.Format("LV.{0}", HonorRankDataItem.Level);
        // UserName must not be null, because calling ToString on null throws.
        _lblName.text = HonorRankDataItem.UserName.ToString();
    }
}
