/// <summary>
/// Values match the BuffType numbers for the same stats: 1, 2, 4, 5, 9, 11 and 16. Numbers in
/// between have no member.
/// </summary>
public enum BuffPorperty : int
{
    /// <summary>
    /// 无(0)
    /// </summary>
    None = 0,

    /// <summary>
    /// 生命(1)
    /// </summary>
    Life = 1,    
    /// <summary>
    /// 射速增加(2) 
    /// </summary>
    SheSu = 2,
    /// <summary>
    /// 移动速度增加(4)
    /// </summary>
    Speed = 4,
    /// <summary>
    /// 攻击力增加(5)
    /// </summary>
    Attack = 5,

    /// <summary>
    /// 攻击暴击率(9)
    /// </summary>
    Baoji = 9,

    /// <summary>
    /// 射程(11)
    /// </summary>
    SheCheng = 11,
    /// <summary>
    /// 增加血量上限
    /// </summary>
    LifeLimit = 16
}
