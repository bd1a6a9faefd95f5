using System;
using Net.Model;

/// <summary>
/// Helpers on the player tank template. A player tank row points at its model row through
/// res_id, the id of a t_tank_base_templete row, which holds the tank's name key, resource id,
/// tank group and star level.
/// </summary>
public static partial class Extensions
{
    /// <summary>
    /// The t_tank_base_templete row whose id is the tank's res_id; null when there is none.
    /// </summary>
    public static t_tank_base_templete GetTankBaseTemplate(this t_player_tank_templete tankTemplate)
    {
        int baseTemplateID = tankTemplate.res_id;
        return Array.Find(GameSystem.Instance.ResourseManager.BaseData.t_tank_base_templete_List, p => p.id == baseTemplateID);
    }

    /// <summary>
    /// Word key of the tank's name: the name of its base template.
    /// </summary>
    public static string GetTankNameKey(this t_player_tank_templete tankTemplate)
    {
        return tankTemplate.GetTankBaseTemplate().name;
    }

    /// <summary>
    /// Resource id of the tank's model: the res_id of its base template.
    /// </summary>
    public static string GetTankResID(this t_player_tank_templete tankTemplate)
    {
        return tankTemplate.GetTankBaseTemplate().res_id;
    }

    /// <summary>
    /// The tank's quality from its tank_pinzhi letter, upper or lower case; None when the letter
    /// is empty or not A to D.
    /// </summary>
    public static TankPinzhi GetTankPinzhi(this t_player_tank_templete tankTemplate)
    {
        TankPinzhi pinzhi = TankPinzhi.None;
        if (!string.IsNullOrEmpty(tankTemplate.tank_pinzhi))
        {
            switch (tankTemplate.tank_pinzhi.Trim().ToUpper())
            {
                case "A":
                    pinzhi = TankPinzhi.A;
                    break;
                case "B":
                    pinzhi = TankPinzhi.B;
                    break;
                case "C":
                    pinzhi = TankPinzhi.C;
                    break;
                case "D":
                    pinzhi = TankPinzhi.D;
                    break;
                default:
                    break;
            }
        }
        return pinzhi;
    }
}
