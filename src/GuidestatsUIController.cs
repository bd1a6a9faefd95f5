/*
 * Shows the newbie-guide panel with a title and countdown, and adds one step to the inherited
 * per-frame update. When under one second remains and battle teaching or the newbie guide is on,
 * it calls ZhanDouJieShu on the last step of the guide's step list.
 */
using UnityEngine;
using System.Linq;

public class GuidestatsUIController : BattleStatsUIBase
{
    private UILabel _lblModelTitle;
    private UISprite _spCountdown;

    public override void InitUI()
    {
        base.InitUI();

        _lblModelTitle = transform.Find("LblModelTitle").GetComponent<UILabel>();
        LblCountdown = transform.Find("LblCountdown").GetComponent<UILabel>();
        _spCountdown = LblCountdown.transform.Find("SpCountdown").GetComponent<UISprite>();
        SpBattleEndTip = transform.Find("Bg/SpriteBattleEndWarning").GetComponent<UISprite>();
        SpBattleEndTip.gameObject.SetActive(false);

        _lblModelTitle.text = "Mode_XinShou".Translate();
    }

    public override void UpdateGameRemainTime()
    {
        // The base refresh runs first. The extra check below is made on every frame while its
        // condition holds, not only once per second.
        base.UpdateGameRemainTime();

        if (GameSystem.Instance.CurGameLevelInfo.TimeTimeUp >= GameSystem.Instance.SyncTimeManager.ServerTimeNow)//verify负数
        {
            if ((GameSystem.Instance.CurGameLevelInfo.TimeTimeUp - GameSystem.Instance.SyncTimeManager.ServerTimeNow).TotalSeconds < 1 &&
                (GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching || GameSystem.Instance.NewbieGuideManager.IsNewbieGuide))
            {
                (GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.NewbieGuideStepList.Last() as ModeOperationGuide).ZhanDouJieShu();
            }
        }
    }
}
