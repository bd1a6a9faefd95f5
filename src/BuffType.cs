/// <summary>
/// BUFF 类型
/// </summary>
public enum BuffType : int
{
    /// <summary>
    /// 无(0)
    /// </summary>
    None = 0,
    /// <summary>
    /// 血量(1)
    /// </summary>
    XueLiang = 1,
    /// <summary>
    /// 攻速(2)
    /// </summary>
    GongSu = 2,
    /// <summary>
    /// 护盾(3)
    /// </summary>
    HuDun = 3,
    /// <summary>
    /// 移速(4)
    /// </summary>
    YiSu = 4,
    /// <summary>
    /// 攻击力(5)
    /// </summary>
    GongJiLi = 5,
    /// <summary>
    /// 隐身(6)
    /// </summary>
    YinShen = 6,
    /// <summary>
    /// 电磁干扰(7)
    /// </summary>
    DianCiGanRao = 7,
    /// <summary>
    /// 无敌(8)
    /// </summary>
    WuDi = 8,
    /// <summary>
    /// 暴击率(9)
    /// </summary>
    BaoJi = 9,
    /// <summary>
    /// 金币(10)
    /// </summary>
    Coin = 10,
    /// <summary>
    /// 射程(11)
    /// </summary>
    SheCheng = 11,
    /// <summary>
    /// 钻石(12)
    /// </summary>
    Diamands = 12,
    /// <summary>
    /// 荣誉(13)
    /// </summary>
    Honor = 13,
    /// <summary>
    /// 油量(14)
    /// </summary>
    Oil = 14,
    /// <summary>
    /// 经验(15)
    /// </summary>
    Experience=15,
    /// <summary>
    /// 生命值上限
    /// </summary>
    HpUpLimit=16
}
