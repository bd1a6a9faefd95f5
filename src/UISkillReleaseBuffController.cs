/*
 * Fire handler for a buff-releasing skill: it sets the world position of the tank's first barrel
 * as the fire origin and leaves the rest to the base OnFire.
 */
using UnityEngine;


using System.Linq;



public class UISkillReleaseBuffController : UISkillBaseController
{


    public override void OnFire(FireParamInfo fireParamInfo)
    {
        Transform firePosition = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TransformFirePositionList.FirstOrDefault();

        fireParamInfo.FirePos = firePosition.position;


        base.OnFire(fireParamInfo);
    }
}
