/*
 * Fills in the current player's own row for the global ranking from a GlobalRankDataItem. Init
 * casts the argument and finds the widgets. It then shows rank, legion name, score, level and
 * name, adding the platform name beside the name when the player's ranking info asks for it.
 */
using UnityEngine;

public class SelfRankGlobalItem : SelfRankItem
{
    public GlobalRankDataItem GlobalRankDataItem;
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
        // The argument must be a GlobalRankDataItem. Any other type makes the as-cast return null,
        // and the switch below then throws NullReferenceException.
        GlobalRankDataItem = rankDataItem as GlobalRankDataItem;

        _lblRank = transform.Find("Table/LabelRank").GetComponent<UILabel>();
        _spRankIcon = _lblRank.transform.Find("Sprite").GetComponent<UISprite>();
        _spRankIcon.gameObject.SetActive(false);
        _lblRank.text = string.Empty;

        _spLegionIcon = transform.Find("Table/Legion/SpriteIcon").GetComponent<UISprite>();
        // The legion icon stays hidden; only the legion name is shown in this row.
        _spLegionIcon.gameObject.SetActive(false);

        _lblLegionName = transform.Find("Table/Legion/LabelLegionName").GetComponent<UILabel>();
        _lblHonor = transform.Find("Table/Honor/LabelHonor").GetComponent<UILabel>();

        // Besides the medal sprites for 1 to 3, negative codes pick fixed texts: -1 shows
        // "10000+", -2 a dash, and -3 the translated NotInRanking text. Other values, such as 57,
        // print as numbers.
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
                _lblRank.text = GlobalRankDataItem.RankingIndex.ToString();
                break;
        }

        _lblLegionName.text = GlobalRankDataItem.LegionName;
        _lblHonor.text = GlobalRankDataItem.Score.ToString();

        _lblName = transform.Find("Table/LabelPlayerName").GetComponent<UILabel>();
        _lblLevel = transform.Find("Table/LabelLevel").GetComponent<UILabel>();
        _lblLevel.text = string.Format("LV.{0}", GlobalRankDataItem.Level);
        if (GameSystem.Instance.PlayerInfo.PlayerRankingInfo.IsShowPlatformName)
        {
            // The platform name is translated before use; for example, user "abc" with a
            // translated platform "xyz" gives "abc[xyz]".
            _lblName.text = string.Format("{0}[{1}]", GlobalRankDataItem.UserName, GlobalRankDataItem.PlatformName.Translate());
        }
        else
        {
            _lblName.text = GlobalRankDataItem.UserName;
        }
    }
}
