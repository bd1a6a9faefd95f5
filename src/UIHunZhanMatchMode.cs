/*
 * Card that starts PVP team matchmaking for the HunZhan mode once the base checks pass. The first
 * time, it shows a translated tip dialog and matches only if the player confirms.
 */
using UnityEngine;
public class UIHunZhanMatchMode : MatchModeBase {
    public override void CreateTeam(out bool isEnableCreate) {
        base.CreateTeam(out isEnableCreate);
        if (!isEnableCreate) {
            return;
        }
        if (!GameSystem.Instance.PlayerInfo.IsTipedForHunZhanMatchMode) {
            // The flag is set before the dialog appears, so the tip counts as shown even if the
            // player cancels, and the next click goes straight to matching.
            GameSystem.Instance.PlayerInfo.IsTipedForHunZhanMatchMode = true;
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(
            "LblHunZhanTips".Translate(),
            DialogButtons.OKCancel, (dlgResult) => {
                switch (dlgResult) {
                    case DialogResult.OK:
                        beginHunZhanMatchMode();
                        break;
                    case DialogResult.Cancel:
                        break;
                }
            });
        } else {
            beginHunZhanMatchMode();
        }
    }

    /// <summary>
    /// Writes the mode and play type into the player's team info before loading starts and the
    /// match request is sent.
    /// </summary>
    void beginHunZhanMatchMode() {
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamMatchMode = MatchMode.HunZhanMatch;
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamPlayerModeType = PlayModeType.PVPPlayMode;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading();
        GameSystem.Instance.NetworkProxy.BeginTeamMatch(-1, MatchMode.HunZhanMatch, PlayModeType.PVPPlayMode, PVEDifficultyLevel.None);
    }
}
