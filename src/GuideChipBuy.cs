/*
 * Drives the chip-store part of the newbie guide. It is enabled once the chip store unlocks and
 * counts as passed once guide index 70 is in the guided list. On start it fetches the
 * UIGuideChipBuy screen and starts it before the base start. Passing reports index 70 to the
 * server, and ending runs the base end and then the screen's end step.
 */
using Net.Model;
using UnityEngine;

public class GuideChipBuy : GuideBaseMar
{
    private UIGuideChipBuy _uiGuideChipBuy;

    public override int Order
    {
        get { return 60; }
    }

    public override bool IsEnableGuide()
    {
        return GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.ModuleUnLockController.IsUnLockChipStore();
    }

    public override bool IsPassGuide()
    {
        return GameSystem.Instance.NewbieGuideManager.GuidedIndexList.Contains(70);
    }

    public override void BeginGuide()
    {
        if (!IsEnableGuide())
        {
            return;
        }

        _uiGuideChipBuy = GameSystem.Instance.NewbieGuideManager.UIGuideManager.GetUI(GuideStatus.Guide_ChipBuy) as UIGuideChipBuy;
        _uiGuideChipBuy.BeginGuide();
        base.BeginGuide();
    }

    public override void EndGuide()
    {
        base.EndGuide();
        // Uses the screen fetched in BeginGuide, so it expects an earlier BeginGuide that got past
        // the unlock check.
        _uiGuideChipBuy.OnEndGuide();
    }

    public override void OnPassGuide()
    {
        base.OnPassGuide();
        GameSystem.Instance.NetworkProxy.CsNewbieGuideTigger(new int[] {70});
    }
}
