/*
 * Shows the ShaLu panel: title, countdown, end-warning tip, the kill target read from the game
 * parameter "killcount", and both teams' kill counts. The counts start at "0" and are overwritten
 * by SetKillCount.
 */
using UnityEngine;

public class ShaLuStatsUIController : BattleStatsUIBase
{
    private UILabel _lblModelTitle;
    private UILabel _lblTaskKillCount;
    private UILabel _lblOurKillCount;
    private UILabel _lblOtherKillCount;

    public override void InitUI()
    {
        base.InitUI();

        _lblModelTitle = transform.Find("LblModelTitle").GetComponent<UILabel>();
        LblCountdown = transform.Find("LblCountdown").GetComponent<UILabel>();
        _lblTaskKillCount = transform.Find("LblKillCount").GetComponent<UILabel>();
        _lblOurKillCount = transform.Find("LblOurKill/LblKillCount").GetComponent<UILabel>();
        _lblOtherKillCount = transform.Find("LblOtherKill/LblKillCount").GetComponent<UILabel>();
        SpBattleEndTip = transform.Find("Bg/SpriteBattleEndWarning").GetComponent<UISprite>();
        SpBattleEndTip.gameObject.SetActive(false);

        _lblModelTitle.text = "Mode_ShaLu".Translate();

        // The target is shown as the raw parameter string, with no number formatting.
        _lblTaskKillCount.text = GameSystem.Instance.ResourseManager.GetGameParamStringValue("killcount");
        _lblOurKillCount.text = "0";
        _lblOtherKillCount.text = "0";
    }

    public override void SetKillCount(int ourKillCount, int otherKillcount)
    {
        base.SetKillCount(ourKillCount, otherKillcount);

        // Counts are shown exactly as given, since the base SetKillCount is empty.
        _lblOurKillCount.text = ourKillCount.ToString();
        _lblOtherKillCount.text = otherKillcount.ToString();
    }
}
