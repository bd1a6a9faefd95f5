using System;
using Net.Model;

/// <summary>
/// One part of one of the player's tanks (PlayerInfo.TankPartList): its detail template, which
/// carries the level, its upgrade state and, while upgrading, when the upgrade ends.
/// </summary>
public class TankPartModel
{
    /// <summary>
    /// The t_tank_part_details_templete id of the part at its current level.
    /// </summary>
    public int ID { get; set; }

    public t_tank_part_details_templete PartTemplate { get; set; }

    public TankPartStateType PartState { get; set; }

    /// <summary>
    /// Server time at which a running upgrade completes.
    /// </summary>
    public DateTime EndTime { get; set; }
}
