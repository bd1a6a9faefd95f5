/*
 * Guide for match-mode selection, passed once index 100 is recorded and enabled once match mode
 * unlocks. Starting needs two further conditions; when they hold, it shows the UIGuideMatchMode
 * screen before the base start. Passing reports 100.
 */
using Net.Model;

public class GuideMatchMode : GuideBaseMar
{
    private UIGuideMatchMode _uiGuideMathMode;

    public override int Order
    {
        get { return 80; }
    }

    public override bool IsEnableGuide()
    {
        return GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.ModuleUnLockController.IsUnLockMatchMode();
    }

    public override bool IsPassGuide()
    {
        return GameSystem.Instance.NewbieGuideManager.GuidedIndexList.Contains(100);
    }

    public override void BeginGuide()
    {
        if (!IsEnableGuide())
        {
            return;
        }

        // Even when match mode is unlocked, nothing starts if mode selection is not open or the
        // player is in a team.
        if (!GameSystem.Instance.PlayerInfo.PlayerModeInfo.IsSelectModeOpen() || GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.IsInTeam)
        {
            return;
        }

        _uiGuideMathMode = GameSystem.Instance.NewbieGuideManager.UIGuideManager.GetUI(GuideStatus.Guide_MatchMode) as UIGuideMatchMode;
        _uiGuideMathMode.BeginGuide();
        base.BeginGuide();
    }

    public override void EndGuide()
    {
        base.EndGuide();
        // The screen field is only assigned past both early returns in BeginGuide, so ending
        // expects a start that got that far.
        _uiGuideMathMode.OnEndGuide();
    }

    public override void OnPassGuide()
    {
        base.OnPassGuide();
        GameSystem.Instance.NetworkProxy.CsNewbieGuideTigger(new int[] {100});
    }
}
