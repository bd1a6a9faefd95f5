/*
 * Team-room controller for GuardGlory PVE matchmaking at the team's current difficulty. On
 * navigation it hooks difficulty-change updates and shows any pending battle tip once. The
 * begin-match button first asks PlayerGuardGloryInfo whether the player qualifies, and only then
 * checks readiness and sends the request. A failed check or Validate opens the GuardGlory reset
 * screen.
 */
using UnityEngine;

public class GuardGloryTeamController : TeamBase
{
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);

        // Assigned with =, so it replaces any handler that another team controller set earlier.
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.OnChangeDifficultyLevlComplete = UpdateDifficultyLevelInfo;

        if (GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.OnExistBattleTips != null)
        {
            // Cleared right after invoking so the pending tip fires only once, not on every later
            // navigation.
            GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.OnExistBattleTips.Invoke();
            GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.OnExistBattleTips = null;
        }
    }

    public override void InitDifficultyLevelOrMatchModeDes()
    {
        base.InitDifficultyLevelOrMatchModeDes();
        UpdateDifficultyLevelInfo();
    }

    public override void InitData()
    {
        base.InitData();
    }

    public override void OnBtnBeginMatch()
    {
        // Eligibility arrives through a callback, and all matching work happens inside it.
        // Validate is not called on this path, and base.OnBtnBeginMatch runs only when the player
        // qualifies.
        GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.checkIsGetConditionToPlayGuardGlory((isGetCondition) =>
            {
                if (isGetCondition)
                {
                    // Counts non-leader members not in GetReady, ignoring the leader's state. For
                    // example, a leader with two members, one ready and one not, gives 1, which
                    // shows the dialog.
                    int needCheckCount = MatchUserList.CountEx<TeamUserItem>(p => p.State != UserTeamState.GetReady && !p.IsTeamLeader);

                    if (needCheckCount == 0)
                    {
                        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading();
                        GameSystem.Instance.NetworkProxy.BeginTeamMatch(RoomID, MatchMode.GuardGlory, PlayModeType.PVEPlayMode, (PVEDifficultyLevel)GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamDifficultyLevel);
                    }
                    else
                    {
                        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("Message35".Translate(), DialogButtons.OK, null);
                    }
                    
                    base.OnBtnBeginMatch();
                }
                else
                {
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.GuardGloryResetController.NavigateTo();
                }
            }
            );
    }

    /// <summary>
    /// The empty body keeps the base implementation from running for this mode.
    /// </summary>
    public override void OnReceiveBeginTeamMatch(bool isSucced, int waitTime, MatchModeInfo matchModeInfo)
    {
    }

    public override void updateUserReadyStateString()
    {
        // Finds the local player by UID, and the leader's label is set to BeginFight before the
        // base update runs.
        TeamUserItem user = MatchUserList.Find(p => p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
        if (user != null && user.IsTeamLeader)
        {
            LblCurReadyState.text = "BeginFight".Translate();
        }

        base.updateUserReadyStateString();
    }

    public override void GetPlayerReferrer()
    {
        base.GetPlayerReferrer();

        int curRoomID = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurRoomID;
        GameSystem.Instance.NetworkProxy.GetPlayerReferrerInfo(curRoomID, PlayModeType.PVEPlayMode, MatchMode.GuardGlory, (PVEDifficultyLevel)GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamDifficultyLevel);
    }

    public override bool Validate()
    {
        bool result = false;
        int checkCount = GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.CurPlayerRemainJoinTeamForGurardGlory;
        // Passes only while at least one team entry remains. At 0 or below it opens the reset
        // screen and returns false.
        result = checkCount > 0;

        if (!result)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GuardGloryResetController.NavigateTo();
        }

        return result;
    }
}
