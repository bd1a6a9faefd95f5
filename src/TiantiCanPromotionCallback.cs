/// <summary>
/// Left by a ladder battle that made a promotion series available. Back in the lobby the rank badge
/// shows its reminder and the player's ladder page opens, where the series can be started.
/// </summary>
public class TiantiCanPromotionCallback : TiantiLadderCallback
{
    public override void Execute()
    {
        GameSystem.Instance.PlayerInfo.OnReceiveMilitaryBack.Execute();
    }
}
