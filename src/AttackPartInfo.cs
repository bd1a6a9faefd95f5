/*
 * Battle item that reports whether it can be aimed at by asking its linked UserBattleBaseInfo;
 * with none linked it reports false.
 */
using UnityEngine;

public class AttackPartInfo : BattleItem
{
    public AttackPartMode AttackPartMode;

    public UserBattleBaseInfo UserBattleBaseInfo;


    public override bool IsAimAble()
    {
        bool isAimAble = false;
        if (UserBattleBaseInfo)
        {
            isAimAble = UserBattleBaseInfo.IsAimAble();
        }
        return isAimAble;
    }
}

