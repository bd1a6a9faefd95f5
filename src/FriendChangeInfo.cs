/// <summary>
/// Only the field matching ChangeType is filled; the rest keep their defaults.
/// </summary>
public class FriendChangeInfo
{
    /// <summary>
    /// 变动类型
    /// </summary>
    public FriendChangeType ChangeType { get; set; }
    /// <summary>
    /// 等级
    /// </summary>
    public int Level { get; set; }
    /// <summary>
    /// 玩家名字
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// 军团名字
    /// </summary>
    public string LegionName { get; set; }
    /// <summary>
    /// 当前使用坦克
    /// </summary>
    public int CurrentTank { get; set; }
    /// <summary>
    /// 状态
    /// </summary>
    public byte State { get; set; }
}
