/// <summary>
/// Left by a ladder battle that won the promotion series. Back in the lobby the player holds the
/// new rank, the rank badge shows it and the player's ladder page opens on it.
/// </summary>
public class TiantiPromotionSuccessCallback : TiantiLadderCallback
{
    /// <summary>
    /// The t_exploit_templete id of the rank promoted to.
    /// </summary>
    public int PromotionToExploitID { get; set; }

    public override void Execute()
    {
        GameSystem.Instance.PlayerInfo.JunGongTemplateID = PromotionToExploitID;
        GameSystem.Instance.PlayerInfo.OnReceiveMilitaryBack.Execute();
    }
}
