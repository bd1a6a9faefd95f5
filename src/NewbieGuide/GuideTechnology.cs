/*
 * Tank-technology guide, passed once index 130 is recorded. Its start and end orders match the
 * prop guide, with the UIGuideTech screen and index 130 in their place.
 */
using Net.Model;

namespace NewbieGuide
{
    //坦克科技系统
    public class GuideTechnology : GuideBaseMar
    {
        private UIGuideTech _uiGuideTech;

        public override int Order
        {
            get { return 100; }
        }

        public override bool IsEnableGuide()
        {
            // Stricter than the other guides: besides the tech unlock, the player must not be in a
            // team and the start menu object must be active. BeginGuide rechecks all three, so a
            // start from another screen or inside a team does nothing.
            return GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.ModuleUnLockController.IsUnLockTankTech() && !GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.IsInTeam
                && GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.gameObject.IsActive();
        }

        public override bool IsPassGuide()
        {
            return GameSystem.Instance.NewbieGuideManager.GuidedIndexList.Contains(130);
        }

        public override void BeginGuide()
        {
            if (!IsEnableGuide())
            {
                return;
            }
        
            base.BeginGuide();
            _uiGuideTech = GameSystem.Instance.NewbieGuideManager.UIGuideManager.GetUI(GuideStatus.Guide_Tech) as UIGuideTech;
            _uiGuideTech.BeginGuide();
        }

        public override void EndGuide()
        {
            base.EndGuide();
            _uiGuideTech.OnEndGuide();
        }

        public override void OnPassGuide()
        {
            base.OnPassGuide();
            GameSystem.Instance.NetworkProxy.CsNewbieGuideTigger(new int[] { 130 });
        }
    }
}
