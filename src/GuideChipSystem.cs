/*
 * Guide for the tank chip system, enabled once that system unlocks and passed once index 80 is in
 * the guided list. Unlike the chip-store guide, BeginGuide runs the base start before it fetches
 * and starts the UIGuideChipSystem screen. EndGuide runs the base end and then the screen's end,
 * and passing reports 80.
 */
using Net.Model;

public class GuideChipSystem : GuideBaseMar
{
    private UIGuideChipSystem _uiGuideChipSystem;

    public override int Order
    {
        get { return 70; }
    }

    public override bool IsEnableGuide()
    {
        return GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.ModuleUnLockController.IsUnLockTankChipSystem();
    }

    public override bool IsPassGuide()
    {
        return GameSystem.Instance.NewbieGuideManager.GuidedIndexList.Contains(80);
    }

    public override void BeginGuide()
    {
        if (!IsEnableGuide())
        {
            return;
        }
         
        base.BeginGuide();
        _uiGuideChipSystem = GameSystem.Instance.NewbieGuideManager.UIGuideManager.GetUI(GuideStatus.Guide_ChipSystem) as UIGuideChipSystem;
        _uiGuideChipSystem.BeginGuide();
       
    }

    public override void EndGuide()
    {
        base.EndGuide();
        // The screen is only set by a BeginGuide that passed the unlock check, so this expects
        // such a start first.
        _uiGuideChipSystem.OnEndGuide();
    }

    public override void OnPassGuide()
    {
        base.OnPassGuide();
        GameSystem.Instance.NetworkProxy.CsNewbieGuideTigger(new int[] {80});
    }
}
