/*
 * Team lobby for the TianTi match mode, which mostly passes through to TeamBase. Its start check
 * and referrer request both use PVP play mode with no PVE difficulty.
 */
using UnityEngine;

public class TianTiTeamController : TeamBase
{
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
    }

    //资源加载完成
    public override void InitDifficultyLevelOrMatchModeDes()
    {
        base.InitDifficultyLevelOrMatchModeDes();
    }

    //页面数据加载
    public override void InitData()
    {
        base.InitData();
    }

    //按钮点击事件:开始匹配
    public override void OnBtnBeginMatch()
    {
        //检查玩家的状态
        var readyCount = MatchUserList.CountEx(p => p.State != UserTeamState.GetReady && p.IsTeamLeader == false);
        // readyCount counts members other than the leader who are not in the GetReady state.
        // Matching starts only when it is 0 and Validate passes, with the loading wait shown
        // before the request.
        if (readyCount == 0)
        {
            if (Validate())
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
                GameSystem.Instance.NetworkProxy.BeginTeamMatch(RoomID, MatchMode.TianTiMatch, PlayModeType.PVPPlayMode, PVEDifficultyLevel.None);
            }
        }
        else
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(Extensions.Translate("Message35"), DialogButtons.OK, null, true);
        }

        // The base handler runs after either branch, including when the start is refused.
        base.OnBtnBeginMatch();
    }

    //获取推荐人
    public override void GetPlayerReferrer()
    {
        base.GetPlayerReferrer();
        // Requests referrer info for the player's current room after the base work has run.
        int roomID = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurRoomID;
        GameSystem.Instance.NetworkProxy.GetPlayerReferrerInfo(roomID, PlayModeType.PVPPlayMode, MatchMode.TianTiMatch, PVEDifficultyLevel.None);
    }
}
