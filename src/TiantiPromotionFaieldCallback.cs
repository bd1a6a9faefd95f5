/// <summary>
/// Left by a ladder battle that lost the promotion series. Back in the lobby the player holds the
/// rank the failure left, the rank badge shows it and the player's ladder page opens with the
/// promotion rules and penalty.
/// </summary>
public class TiantiPromotionFaieldCallback : TiantiLadderCallback
{
    /// <summary>
    /// The t_exploit_templete id of the rank held after the failed series.
    /// </summary>
    public int ExploitID { get; set; }

    public override void Execute()
    {
        GameSystem.Instance.PlayerInfo.JunGongTemplateID = ExploitID;
        GameSystem.Instance.PlayerInfo.OnReceiveMilitaryBack.Execute();
    }
}
