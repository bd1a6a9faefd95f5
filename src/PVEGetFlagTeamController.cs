/*
 * Team-room controller for GetFlagMatch in PVE play. Match and referrer requests carry the team's
 * current difficulty, cast to PVEDifficultyLevel. Navigation hooks difficulty-change updates, and
 * the begin-match button needs every non-leader member ready and Validate to pass before it starts
 * loading and requests the match.
 */
using UnityEngine;

public class PVEGetFlagTeamController : TeamBase
{
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);

        // Assigned with =, so it replaces any handler left by a previously shown team controller.
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.OnChangeDifficultyLevlComplete = UpdateDifficultyLevelInfo;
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
        // Counts non-leader members not in GetReady. Any nonzero count, such as one unready member
        // giving 1, shows the Message35 dialog instead of matching.
        int needCheckCount = MatchUserList.CountEx<TeamUserItem>(p => p.State != UserTeamState.GetReady && !p.IsTeamLeader);

        if (needCheckCount == 0)
        {
            if (Validate())
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading();

                GameSystem.Instance.NetworkProxy.BeginTeamMatch(RoomID, MatchMode.GetFlagMatch, PlayModeType.PVEPlayMode, (PVEDifficultyLevel)GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamDifficultyLevel);
            }
        }
        else
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("Message35".Translate(), DialogButtons.OK, null);
        }
        // Called on every path, including when members are unready or Validate fails.
        base.OnBtnBeginMatch();
    }

    /// <summary>
    /// The empty body keeps the base implementation from running.
    /// </summary>
    public override void OnReceiveBeginTeamMatch(bool isSucceed, int waitTime, MatchModeInfo matchModeInfo)
    {
    }

    public override void GetPlayerReferrer()
    {
        base.GetPlayerReferrer();

        int curRoomID = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurRoomID;
        // Sends the same mode, play type and difficulty as the match request above.
        GameSystem.Instance.NetworkProxy.GetPlayerReferrerInfo(curRoomID, PlayModeType.PVEPlayMode, MatchMode.GetFlagMatch, (PVEDifficultyLevel)GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamDifficultyLevel);
    }
}
