/*
 * Shows the HunZhan panel: title, countdown, end-warning tip, the player's rank and a kill count.
 * Both numbers start at "0" and are replaced whenever SetRankOrKillNum is called.
 */
using UnityEngine;

public class HunZhanStatsUIController : BattleStatsUIBase
{
    private UILabel _lblModelTitle;
    private UISprite _spCountdown;

    private UILabel _lblMyRank;
    private UILabel _lblKillCount;

    public override void InitUI()
    {
        base.InitUI();

        _lblModelTitle = transform.Find("LblModelTitle").GetComponent<UILabel>();
        LblCountdown = transform.Find("LblCountdown").GetComponent<UILabel>();
        _spCountdown = LblCountdown.transform.Find("SpCountdown").GetComponent<UISprite>();
        _lblMyRank = transform.Find("LblOurRank/LblKillRank").GetComponent<UILabel>();
        _lblKillCount = transform.Find("LblOtherKill/LblKillCount").GetComponent<UILabel>();
        SpBattleEndTip = transform.Find("Bg/SpriteBattleEndWarning").GetComponent<UISprite>();
        // The tip stays hidden until the base class reveals it when ten seconds or less remain.
        SpBattleEndTip.gameObject.SetActive(false);

        _lblModelTitle.text = "Mode_HunZhan".Translate();
        _lblMyRank.text = "0";
        _lblKillCount.text = "0";
    }

    public override void SetRankOrKillNum(int rank, int killNum)
    {
        // The base SetRankOrKillNum is empty, so only the two label writes below have any effect.
        base.SetRankOrKillNum(rank, killNum);

        _lblMyRank.text = rank.ToString();
        _lblKillCount.text = killNum.ToString();
    }
}
