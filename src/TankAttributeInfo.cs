/// <summary>
/// Tank stat holder. The numbers 0 to 8 in the comments give an order for the stats after the HP
/// fields.
/// </summary>
public class TankAttributeInfo
{
    /// <summary>
    /// 最大生命值
    /// </summary>
    public int MaxHp { get; set; }
    /// <summary>
    /// 当前生命值
    /// </summary>
    public int CurrentHp { get; set; }

    /// <summary>
    /// 0攻击力
    /// </summary>
    public int Attack { get; set; }

    /// <summary>
    /// 1射速
    /// </summary>
    public int RPM { get; set; }

    /// <summary>
    /// 2载具速度
    /// </summary>
    public int MoveSpeed { get; set; }

    /// <summary>
    /// 3载具装甲
    /// </summary>
    public int Ammor { get; set; }

    /// <summary>
    /// 4暴击几率
    /// </summary>
    public int Crit { get; set; }

    /// <summary>
    /// 5攻击距离
    /// </summary>
    public int AttackDistance { get; set; }

    /// <summary>
    /// 6生命自动回复几率
    /// </summary>
    public int Restore { get; set; }
    /// <summary>
    /// 7炮管得分（前台用)
    /// </summary>
    public int Score { get; set; }
    /// <summary>
    /// 8战力值
    /// </summary>
    public int BattlePower { get; set; }
}
