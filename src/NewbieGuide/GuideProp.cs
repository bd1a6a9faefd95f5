/*
 * Tank-prop guide, enabled once props unlock and passed once index 120 is recorded. BeginGuide
 * runs the base start and then fetches and starts the UIGuideProp screen. EndGuide runs the base
 * end before the screen's end, and passing reports 120 to the server.
 */
using Net.Model;

namespace NewbieGuide
{
    //坦克道具系统
    public class GuideProp : GuideBaseMar
    {
        private UIGuideProp _uiGuideProp;

        public override int Order
        {
            get { return 50; }
        }

        public override bool IsEnableGuide()
        {
            return GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.ModuleUnLockController.IsUnLockTankProp();
        }

        public override bool IsPassGuide()
        {
            return GameSystem.Instance.NewbieGuideManager.GuidedIndexList.Contains(120);
        }

        public override void BeginGuide()
        {
            if (!IsEnableGuide())
            {
                return;
            }
        
            base.BeginGuide();
            _uiGuideProp = GameSystem.Instance.NewbieGuideManager.UIGuideManager.GetUI(GuideStatus.Guide_Prop) as UIGuideProp;
            _uiGuideProp.BeginGuide();
        }

        public override void EndGuide()
        {
            base.EndGuide();
            // Uses the screen set in BeginGuide, so it expects a start that got past the unlock
            // check.
            _uiGuideProp.OnEndGuide();
        }

        public override void OnPassGuide()
        {
            base.OnPassGuide();
            GameSystem.Instance.NetworkProxy.CsNewbieGuideTigger(new int[] { 120 });
        }

    }
}
