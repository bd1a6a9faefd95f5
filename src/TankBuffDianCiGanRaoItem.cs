/// <summary>
/// Electromagnetic interference buff (BuffType.DianCiGanRao): while it lasts the tank's map is
/// disturbed, which for the local player swaps the minimap for the radar placeholder.
/// </summary>
public class TankBuffDianCiGanRaoItem : TankBuffItem
{
    public override void BeginShowBuff()
    {
        UserBattleBaseInfo userBase = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
        if (userBase)
        {
            userBase.IsMapDistubed = true;
        }

        base.BeginShowBuff();
    }

    public override void EndShowBuff()
    {
        UserBattleBaseInfo userBase = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
        if (userBase)
        {
            userBase.IsMapDistubed = false;
        }

        base.EndShowBuff();
    }
}
