/// <summary>
/// What a ladder battle leaves for the lobby: the rank badge is brought up to date (Execute, by each
/// kind of result), then the player's ladder page opens on it.
/// </summary>
public abstract class TiantiLadderCallback : IBattleCallback
{
    public abstract void Execute();

    /// <summary>
    /// Waits for the lobby.
    /// </summary>
    public bool IsQueue()
    {
        return true;
    }

    /// <summary>
    /// Then the player's ladder page opens.
    /// </summary>
    public void OnComplete()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.PlayerInformation.SetTabType(PlayerInfoTabType.Ladder);
        GameSystem.Instance.NetworkProxy.SendShowLadderInfo(GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
    }
}
