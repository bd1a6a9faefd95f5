/// <summary>
/// Left by a ladder battle that won the promotion series. Back in the lobby the player holds the
/// new rank, the rank badge shows it and the player's ladder page opens on it.
/// </summary>
public class TiantiPromotionSuccessCallback : IBattleCallback
{
    /// <summary>
    /// The t_exploit_templete id of the rank promoted to.
    /// </summary>
    public int PromotionToExploitID { get; set; }

    public void Execute()
    {
        GameSystem.Instance.PlayerInfo.JunGongTemplateID = PromotionToExploitID;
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
