/*
 * Fills one scoreboard row: it binds the labels, sprite and grid found at fixed child paths, lets
 * the base row fill the shared columns, then adds one extra damage column.
 */
using UnityEngine;

/// <summary>
/// 战绩条目
/// </summary>
public class DefendRecordItem : RecordItem
{
    private UILabel _lblTotalInflictHarm;

    /// <summary>
    /// Paths are relative to this row and must match its prefab, since a missing child makes Find
    /// return null and GetComponent then throws. Run this before InitData, which writes into these
    /// fields.
    /// </summary>
    public override void InitUI()
    {
        _lblRanking = transform.Find("Table/LabelRank").GetComponent<UILabel>();
        _lblPlayerName = transform.Find("Table/PlayerName/LabelName").GetComponent<UILabel>();
        _lblPlatformName = transform.Find("Table/PlayerName/LabelPlatform").GetComponent<UILabel>();
        _spNationalFlag = transform.Find("Table/PlayerName/spNationalFlag").GetComponent<UISprite>();
        _lblPlayerLevel = transform.Find("Table/PlayerName/LabelLevel").GetComponent<UILabel>();
        _lblTankName = transform.Find("Table/PlayerName/LabelTankName").GetComponent<UILabel>();
        _gridTankLevel = transform.Find("Table/TankName/Grid").GetComponent<UIGrid>();
        _lblTankPartTotalLevel = transform.Find("Table/LabelPartTotal").GetComponent<UILabel>();
        _lblTotalHurt = transform.Find("Table/LabelTotalHurt").GetComponent<UILabel>();
        _lblKill = transform.Find("Table/LabelHitKill").GetComponent<UILabel>();
        _lblDeath = transform.Find("Table/LabelDied").GetComponent<UILabel>();
        _lblTotalInflictHarm = transform.Find("Table/LabelInflictHarm").GetComponent<UILabel>();
    }

    public override void InitData(string ranking, Color color)
    {
        base.InitData(ranking, color);
        // The extra column stays as it was when ItemData is null, so set ItemData before calling.
        if (ItemData != null)
        {
            _lblTotalInflictHarm.text = ItemData.TotalInfilctHarm.ToString();
            _lblTotalInflictHarm.color = color;
        }
    }
}
