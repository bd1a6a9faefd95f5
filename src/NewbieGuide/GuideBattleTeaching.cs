
/*
 * Lobby tips window for battle teaching, ranked 20. BeginGuide marks battle teaching as open and
 * shows a tip with Continue and Skip callbacks. It clears the cursor highlight, then locks input
 * to those two buttons. Continue logs the choice and loads the guided battle. Skip clears the
 * flag, reports the pass to the server and ends the guide. Both paths finish by calling LockInput
 * with no arguments.
 */
namespace NewbieGuide
{
    public class GuideBattleTeaching : GuideBaseMar
    {
        public override int Order
        {
            get { return 20; }
        }

        public override bool IsPassGuide()
        {
            // Passed once the completed status reaches 40, the same value OnPassGuide reports.
            return GameSystem.Instance.NewbieGuideManager.HasCompletedStatus >= 40;
        }

        public override void BeginGuide()
        {
            base.BeginGuide();
            // While this flag is true, battle steps such as WalkingGuide and UseSkillGuide skip
            // their own step logs.
            GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching = true;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.ShowTipsOnGoingBattleTeaching("Newbie_TipWindow1".Translate(),
                ()=> { onBtnContinue(); }, ()=> { onBtnSkip();});
            // Passing null clears any earlier highlight and cursor target before input is locked
            // to the two buttons.
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.CursorLockController.LockTargetToHighlight(null);
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.CursorLockController.MoveCursor(null,null,false);
            UIButton btnContinue = GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.BtnContinue;
            UIButton btnSkip = GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.BtnSkip;
            // Only the Continue and Skip buttons accept input until either callback calls
            // LockInput again.
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.CursorLockController.LockInput(btnContinue.gameObject,
                btnSkip.gameObject);
        }

        /// <summary>
        /// The order matters here. The flag is cleared and the pass is reported before the guide UI
        /// is hidden and the mission is marked completed. The tips window closes last, and the
        /// lobby then checks whether to go to the daily award.
        /// </summary>
        private void onBtnSkip()
        {
            GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching = false;
            GameSystem.Instance.NewbieGuideManager.LogController.SendNewbieGuideLog(NewbieGuideLog.Skip);
            this.OnPassGuide();
            GameSystem.Instance.NewbieGuideManager.UIGuideManager.gameObject.SetActive(false);
            EndGuide();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.CloseTipsWindow();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.CursorLockController.LockInput();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.isNavigateToDailyAward();
        }

        private void onBtnContinue()
        {
            // The flag stays true on this path, so step logs inside the guided battle are
            // suppressed.
            GameSystem.Instance.NewbieGuideManager.LogController.SendNewbieGuideLog(NewbieGuideLog.Continue);
            GameSystem.Instance.NewbieGuideManager.LoadNewbieGuideBattle();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.CursorLockController.LockInput();
        }

        public override void OnPassGuide()
        {
            base.OnPassGuide();
            // Reports completed status 40 under category 2, which matches what IsPassGuide checks.
            GameSystem.Instance.NetworkProxy.CsNewbieGuideNumber(2, 40);
        }

        public override void EndGuide()
        {
            base.EndGuide();
        }
    }
}
