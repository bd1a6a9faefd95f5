/// <summary>
/// 组队开始匹配结果
/// </summary>
public class ScBeginTeamMatch : NetMessageCommand
{
    private bool _isSucceed;
    private MatchModeInfo _matchModeInfo;

    public ScBeginTeamMatch()
    {
    }
    /// <summary>
    /// A fresh MatchModeInfo is built on every read, then a success flag is read; mode and wait
    /// time follow only when the flag is true, so on failure the info keeps its initial values.
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        _matchModeInfo = new MatchModeInfo();
        _isSucceed = ReadBool();
        if (_isSucceed)
        {
            _matchModeInfo.MatchMode = (MatchMode)ReadInt();
            _matchModeInfo.MatchWaitTime = ReadInt();
        }
    }

    public override bool Execut()
    {
        // The waiting indicator on the start menu is closed before the result is forwarded,
        // whatever the result is.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
        if (GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.isQuickStart)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamBaseController.OnReceiveBeginTeamMatch(_isSucceed, _matchModeInfo.MatchWaitTime, _matchModeInfo);
        }
        else
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamBaseController.OnReceiveBeginTeamMatch(_isSucceed, _matchModeInfo.MatchWaitTime, _matchModeInfo);
        }
        return true;
    }
}
