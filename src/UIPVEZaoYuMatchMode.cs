/*
 * PVE ZaoYu card: once the base checks pass and the team controller is swapped in, it shows
 * loading and creates a simple-difficulty PVE room.
 */
using UnityEngine;

public class UIPVEZaoYuMatchMode : MatchModeBase {
    public override void CreateTeam(out bool isEnable) {
        base.CreateTeam(out isEnable);
        if (isEnable) {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading();
            GameSystem.Instance.NetworkProxy.CreateRoom(MatchMode.ZaoYuMatch, PlayModeType.PVEPlayMode, PVEDifficultyLevel.Simple);
        }
    }
}
