/*
 * Controls the tank-part tutorial step. The step's UI comes from the guide UI manager on first use
 * and is then reused. The step counts as passed when index 110 is in the guided list, and
 * OnPassGuide reports 110 through the network proxy. BeginGuide runs the full UI guide and the
 * base BeginGuide only when the tank-part module is unlocked. Otherwise it starts only the
 * quick-start path.
 */
using UnityEngine;

namespace NewbieGuide
{
    /// <summary>
    /// 新手引导功能管理:      -----------------------   第一次玩用于引导非第一次玩用于《装备》  Third_Battle装备
    /// </summary>
    // 新手引导 坦克
    public class GuideTankPart : GuideBaseMar
    {   
        private UIGuideTankPart _uiGuideTankPart;
        public UIGuideTankPart UIGuideTankPart
        {
            get
            {
                if (_uiGuideTankPart == null)
                {
                    // The as-cast gives null if the UI is not a UIGuideTankPart; the lookup is
                    // then repeated on every read.
                    _uiGuideTankPart = GameSystem.Instance.NewbieGuideManager.UIGuideManager.GetUI(GuideStatus.Guide_TankPart) as UIGuideTankPart;
                }

                return _uiGuideTankPart;
            }
        }

        public override int Order
        {
            get
            {
                // Order value 30, against 10 for GuideCreateRoleMar.
                return 30;
            }
        }

        /// <summary>
        /// 玩家是否解锁坦克
        /// </summary>
        public override bool IsEnableGuide()
        {

            return GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.ModuleUnLockController.IsUnLockTankPart();
        }

        /// <summary>
        /// 玩家是否完成改功能引导
        /// </summary>
        /// <returns></returns>
        public override bool IsPassGuide()
        {
            return GameSystem.Instance.NewbieGuideManager.GuidedIndexList.Contains(110);
        }

        /// <summary>
        /// 完成引导
        /// </summary>
        public override void OnPassGuide()
        {
            base.OnPassGuide();
            GameSystem.Instance.NetworkProxy.CsNewbieGuideTigger(new int[] { 110 });
        }
        /// <summary>
        /// 启动动画
        /// </summary>
        public override void BeginGuide()
        {
            if (IsEnableGuide())
            {
                UIGuideTankPart.BeginGuide();
                // The UI guide starts before the base BeginGuide.
                base.BeginGuide();
            }
            else
            {
                // The base BeginGuide is not called on this path.
                UIGuideTankPart.BeginGuideToQickStart();

            }
        }
        /// <summary>
        /// 结束坦克引导
        /// </summary>
        public override void EndGuide()
        {
            base.EndGuide();
            // The base EndGuide runs before the UI is told the guide has ended.
            UIGuideTankPart.OnEndGuide();
        }
    }
}
