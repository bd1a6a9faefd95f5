/// <summary>
/// Left by a ladder battle that made a promotion series available. Back in the lobby the rank badge
/// shows its reminder and the player's ladder page opens, where the series can be started.
/// </summary>
public class TiantiCanPromotionCallback : IBattleCallback
{
    public void Execute()
    {
        GameSystem.Instance.PlayerInfo.OnReceiveMilitaryBack.Execute();
    }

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
