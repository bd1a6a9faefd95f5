/*
 * Fills one row of a level ranking list from a ranking data item. Init looks up the row's labels
 * and sprites by child path, clears the rank icon and text, then shows either a medal sprite or
 * rank text, followed by legion name, level and player name.
 */
using UnityEngine;

public class SelfRankLevelItem : SelfRankItem
{
	public LevelRankDataItem LevelRankDataItem;

	private UILabel _lblRank;
	private UISprite _spRankIcon;//—— 1 2 3 图片
	private UILabel _lblLevel;
	private UILabel _lblName;
	private UISprite _spLegionIcon;
	private UILabel _lblLegionName;
	private UILabel _lblLegionNum;

	public void Init (RankDataItem rankDataItem)
	{
		// Init expects a LevelRankDataItem; for any other type the as cast yields null and the
		// later reads throw.
		this.LevelRankDataItem = rankDataItem as LevelRankDataItem;

		_lblRank = transform.Find ("Table/LabelRank").GetComponent<UILabel> ();
		_spRankIcon = _lblRank.transform.Find ("Sprite").GetComponent<UISprite> ();
		// Both start cleared so only the branch chosen below shows a rank.
		_spRankIcon.gameObject.SetActive (false);
		_lblRank.text = string.Empty;

		_spLegionIcon = transform.Find ("Table/Legion/SpriteIcon").GetComponent<UISprite> ();
		_spLegionIcon.gameObject.SetActive (false);
		_lblLegionName = transform.Find ("Table/Legion/LabelLegionName").GetComponent<UILabel> ();

		// Ranks one to three get a medal sprite with empty text, sentinel values get fixed text,
		// and any other rank prints its number.
		switch (this.LevelRankDataItem.RankingIndex)
		{
		case (int)RankTopIndex.TopOne:
			_spRankIcon.gameObject.SetActive (true);
			_spRankIcon.spriteName = "LadderRank1";
			break;
		case (int)RankTopIndex.TopTwo:
			_spRankIcon.gameObject.SetActive (true);
			_spRankIcon.spriteName = "LadderRank2";
			break;
		case (int)RankTopIndex.TopThere:
			_spRankIcon.gameObject.SetActive (true);
			_spRankIcon.spriteName = "LadderRank3";
			break;
		case (int)RankCommonIndex.MoreThanRank:
			_lblRank.text = "10000+";
			break;
		case (int)RankCommonIndex.ArenaUserDeleted:
			_lblRank.text = "——";
			break;
		case (int)RankCommonIndex.NotInRanking:
			_lblRank.text = "NotInRanking".Translate();
			break;
		default:
			_lblRank.text = this.LevelRankDataItem.RankingIndex.ToString ();
			break;
		}
		_lblLegionName.text = this.LevelRankDataItem.LegionName;
		_lblName = transform.Find ("Table/LabelPlayerName").GetComponent<UILabel> ();
		_lblLevel = transform.Find ("Table/LabelLevel").GetComponent<UILabel> ();
		// A level of 30 shows as "LV.30".
		_lblLevel.text = string.Format ("LV.{0}", this.LevelRankDataItem.Level);
		_lblName.text = this.LevelRankDataItem.UserName.ToString ();
	}
}
