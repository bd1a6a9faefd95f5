/// <summary>
/// 战斗属性类型
/// </summary>
public enum FighterPropsType : byte
{
    /// <summary>
    /// 最大血量
    /// </summary>
    HPMax = 0,

    /// <summary>
    /// 当前血量
    /// </summary>
    HPCurrent = 1,

    /// <summary>
    /// 攻击力
    /// </summary>
    Attack = 2,

    /// <summary>
    /// 射速RPM
    /// </summary>
    FireRPM = 3,

    /// <summary>
    /// 移动速度
    /// </summary>
    MoveSpeed = 4,

    /// <summary>
    /// 护甲（防御力）
    /// </summary>
    Armor = 5,

    /// <summary>
    /// 暴击率
    /// </summary>
    CritRate = 6,

    /// <summary>
    /// 攻击距离
    /// </summary>
    AttackDistance = 7,

    /// <summary>
    /// 回复速度
    /// </summary>
    Restore = 8,

    /// <summary>
    /// 油量
    /// </summary>
    OilCount = 9,

    /// <summary>
    /// 金币
    /// </summary>
    Coin = 10,

    /// <summary>
    /// 钻石
    /// </summary>
    Diamond = 11,

    /// <summary>
    /// 分数
    /// </summary>
    Score = 12,

    /// <summary>
    /// 经验
    /// </summary>
    Experience = 13,

    /// <summary>
    /// Vip等级
    /// </summary>
    VipLevel = 14,

    /// <summary>
    /// 荣誉
    /// </summary>
    Honor = 15,

    /// <summary>
    /// 战车等级
    /// </summary>
    UserLevel = 16,

    /// <summary>
    /// 第一滴血(101)
    /// </summary>
    FirstBlood = 101,

    /// <summary>
    /// 仇恨(102)
    /// </summary>
    Revenge = 102,

    /// <summary>
    /// 连杀(103)
    /// </summary>
    ContinuousKilling = 103,
}
