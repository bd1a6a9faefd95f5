using UnityEngine;

public class AttackPartInfo : BattleItem
{
    public AttackPartMode AttackPartMode;

    public UserBattleBaseInfo UserBattleBaseInfo;


    /// <summary>
    /// A part can be aimed at only while its owning UserBattleBaseInfo exists and reports itself
    /// aimable.
    /// </summary>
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

/// <summary>
/// 攻击部位类型
/// </summary>
public enum AttackPartMode
{
    None = 0,       //无
    Bottom = 1,     //底部
    Body = 2,       //身体
    Turret = 3,     //炮塔
    Head = 4,       //头部
}
