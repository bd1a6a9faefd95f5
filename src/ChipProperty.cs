/// <summary>
/// 装备卡牌属性
/// </summary>
public enum ChipProperty : int
{
    /// <summary>
    /// 血值
    /// </summary>
    Hp = 0,
    /// <summary>
    /// 释放技冷却时间
    /// </summary>
    ReduceCommonSkillCD = 3,
    /// <summary>
    /// 移动速度
    /// </summary>
    Speed = 4,
    /// <summary>
    /// 攻击力
    /// </summary>
    Attack = 5,
    /// <summary>
    /// 最大石油数量
    /// </summary>
    Oil = 9,
    /// <summary>
    /// 攻击距离
    /// </summary>
    AttackDistance = 7,
    /// <summary>
    /// 暴击率
    /// </summary>
    Baoji = 6,
    /// <summary>
    /// 金币
    /// </summary>
    Coins = 10,
    /// <summary>
    /// 经验
    /// </summary>
    Exp = 13,
    /// <summary>
    /// 荣誉
    /// </summary>
    Honor = 15,
    /// <summary>
    /// 防御力
    /// </summary>
    Amor=21,
    /// <summary>
    /// 抵挡技伤害值
    /// </summary>
    ZhuDongSkillAttack=23,
    /// <summary>
    /// 减少技能冷却时间
    /// </summary>
    ReduceZhuDongSkillCD=24,
    /// <summary>
    /// 延长技能持续时间
    /// </summary>
    AddBuffTime=25,
    /// <summary>
    /// 无
    /// </summary>
    None=100
}
