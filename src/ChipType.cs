/// <summary>
/// 技能芯片类型
/// </summary>
public enum ChipType : int
{
    /// <summary>
    /// 核心卡牌，创建出来的假技能东西
    /// </summary>
    ChipHeXin = -1,
    /// <summary>
    /// 血量
    /// </summary>
    HP = 0,
    /// <summary>
    /// 移动速度
    /// </summary>
    MoveVelocity = 4,
    /// <summary>
    /// 攻击力
    /// </summary>
    ATK = 5,
    /// <summary>
    /// 暴击率
    /// </summary>
    Crit = 6,
    /// <summary>
    /// 攻击距离
    /// </summary>
    FireRange = 7,
    /// <summary>
    /// 最大石油数量
    /// </summary>
    Oil = 9,
    /// <summary>
    /// 防御力
    /// </summary>
    Armor=21,
    /// <summary>
    /// 减少普通技能冷却时间（开火间隔）
    /// </summary>
    GeneralATKcd=3,
    /// <summary>
    /// 军资
    /// </summary>
    Military=10,
    /// <summary>
    /// 经验
    /// </summary>
    EXP=13,
    /// <summary>
    /// 荣誉
    /// </summary>
    Honor=15,
    /// <summary>
    /// 抵挡技伤害值
    /// </summary>
    ActiveSkillDamage=23,
    /// <summary>
    /// 减少技能冷却时间
    /// </summary>
    DecreaseActiveSkill=24,
    /// <summary>
    /// 延长技能持续时间
    /// </summary>
    IncreaseBuffTime = 25,
    // Dungeon-mode chip effects, numbered after the attribute chips.
    DragonNumUp = 26,
    ToxiApplyValue = 27,
    PunchRadiusDown = 28,
    RifleSpeedFast = 29,
    BossDamageUp = 30,
    FreeRescur = 31,
    DragonDamageUp = 32,
    DragonXiayu = 33,
    LiliangHuifu = 34,
    JewelryHuifu = 35,
    SkyEnemySpeedDown = 36,
    MapCurrRateAdd = 37,
    DimiPunch = 38,
    HuifuBuff = 39,
    TankAtkSpeedUp = 40,
}
