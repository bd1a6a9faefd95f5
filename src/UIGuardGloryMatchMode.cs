/// <summary>
/// Guard-glory card: after the base checks pass and the team controller is swapped in, it asks the
/// player's guard-glory info whether the play condition is met. If it is, it shows loading and
/// creates a simple-difficulty PVE room; otherwise it opens the guard-glory reset screen.
/// </summary>
public class UIGuardGloryMatchMode : MatchModeBase {

    public override void InitData() {
        base.InitData();
    }

    public override void CreateTeam(out bool isEnable) {
        base.CreateTeam(out isEnable);
        if (isEnable) {
            GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.checkIsGetConditionToPlayGuardGlory(
                isGetCondition => {
                    if (isGetCondition) {
                        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading();
                        GameSystem.Instance.NetworkProxy.CreateRoom(MatchMode.GuardGlory, PlayModeType.PVEPlayMode, PVEDifficultyLevel.Simple);
                    } else {
                        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuardGloryResetController.NavigateTo();
                    }
                });
        }
    }
}
