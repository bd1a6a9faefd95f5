/// <summary>
/// Activity groups as t_activity_templete.activity_group numbers them (same numbers as
/// AvtivityGroupType).
/// </summary>
public enum ActivityType
{
    /// <summary>
    /// The ladder (天梯) activity, whose rows give the ladder's daily opening windows.
    /// </summary>
    TiTan = 13
}
