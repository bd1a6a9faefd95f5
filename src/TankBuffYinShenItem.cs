/*
 * Changes the player's visibility while this buff lasts. A player for whom
 * FighterStatus.IsSameTeam is true becomes translucent, and any other player becomes hidden.
 * Ending the buff makes the player visible again. Both overrides then run the base visual
 * handling, and a player GetPlayer cannot find is skipped.
 */
using UnityEngine;

public class TankBuffYinShenItem : TankBuffItem
{
    public TankBuffYinShenItem()
    {

    }

    public override void BeginShowBuff()
    {
        Logger.Log("隐身:" + UserID);
        
        UserBattleBaseInfo userBase = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
        if (userBase)
        {
            if (userBase.FighterStatus.IsSameTeam())
            {
                userBase.SetVisibleState(PlayerVisibleState.Translucent);
            }
            else
            {
                userBase.SetVisibleState(PlayerVisibleState.Hidden);
            }
        }

        base.BeginShowBuff();
    }

    public override void EndShowBuff()
    {
        Logger.Log("结束隐身：" + UserID);
        UserBattleBaseInfo userBase = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
        if (userBase)
        {
            userBase.SetVisibleState(PlayerVisibleState.Visible);
        }

        base.EndShowBuff();
    }
}
