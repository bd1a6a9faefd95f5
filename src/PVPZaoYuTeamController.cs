/*
 * Team-room controller for ZaoYuMatch in PVP play, sending PVEDifficultyLevel.None instead of a
 * team difficulty. Navigation and difficulty setup only defer to the base. The begin-match button
 * requires all non-leader members ready and Validate to pass before loading and requesting the
 * match.
 */
using UnityEngine;

public class PVPZaoYuTeamController : TeamBase
{
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
    }

    public override void InitDifficultyLevelOrMatchModeDes()
    {
        base.InitDifficultyLevelOrMatchModeDes();
    }

    public override void InitData()
    {
        base.InitData();
    }

    public override void OnBtnBeginMatch()
    {
        // The leader is excluded. One unready member gives 1 and blocks the request.
        int needCheckCount = MatchUserList.CountEx<TeamUserItem>(p => p.State != UserTeamState.GetReady && !p.IsTeamLeader);

        if (needCheckCount == 0)
        {
            if (Validate())
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading();
                GameSystem.Instance.NetworkProxy.BeginTeamMatch(RoomID, MatchMode.ZaoYuMatch, PlayModeType.PVPPlayMode, PVEDifficultyLevel.None);
            }
        }
        else
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("Message35".Translate(), DialogButtons.OK, null);
        }
        // Called after both branches, even when no request was made.
        base.OnBtnBeginMatch();
    }

    public override void GetPlayerReferrer()
    {
        base.GetPlayerReferrer();

        int curRoomID = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurRoomID;
        // Matches the mode and None difficulty of the BeginTeamMatch call.
        GameSystem.Instance.NetworkProxy.GetPlayerReferrerInfo(curRoomID, PlayModeType.PVPPlayMode, MatchMode.ZaoYuMatch, PVEDifficultyLevel.None);
    }
}
