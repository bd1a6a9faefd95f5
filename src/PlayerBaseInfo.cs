/// <summary>
/// The logged-in player's base data: identity, level and experience, oil, VIP standing, server
/// zone and national flag. Filled at login (LoginController.OnLoginComplete), by role creation
/// and by the attribute, VIP and national-flag replies.
/// </summary>
public class PlayerBaseInfo
{
    public long UID { get; set; }

    public string Nickname { get; set; }

    public int Level { get; set; }

    public int Experience { get; set; }

    public int Coin { get; set; }

    public int Oil { get; set; }

    public int Honor { get; set; }

    /// <summary>
    /// The VIP level, that is the type of the player's t_vip_templete row (see
    /// PlayerInfo.ReceiveVipInfo).
    /// </summary>
    public int VIPLevel { get; set; }

    public int VipScore { get; set; }

    /// <summary>
    /// Whether the account already has a role; a new account gets one through the create-role menu.
    /// </summary>
    public bool HasRole { get; set; }

    public int ServerZoneID { get; set; }

    /// <summary>
    /// The national flag chosen by the player, a t_national_flag_templete id; 0 while none is set.
    /// </summary>
    public int CountryID { get; set; }

    /// <summary>
    /// The most oil the player can hold: the "max_oil" game parameter plus the max_oil bonus of the
    /// player's VIP level, e.g. 100 + 20 = 120. Worked out on each read, so a VIP change shows at
    /// once.
    /// </summary>
    public int OilUpperLimit
    {
        get
        {
            int oilUpperLimit = GameSystem.Instance.ResourseManager.GetGameParamIntValue("max_oil");
            Net.Model.t_vip_templete vipTemplete = GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(p => p.type == VIPLevel);
            if (vipTemplete != null)
            {
                oilUpperLimit += vipTemplete.max_oil;
            }
            return oilUpperLimit;
        }
    }

    /// <summary>
    /// Reply to fetching or creating the national flag (ScReceiveNationalFlag,
    /// ScCreateNationalFlag). Result 1 carries the flag, which becomes CountryID; any other result
    /// is a failure and leaves the current flag.
    /// </summary>
    public void OnReceiveNationalFlag(int result, int nationalFlag)
    {
        if (result == 1)
        {
            CountryID = nationalFlag;
        }
        else
        {
            Logger.LogError("OnReceiveNationalFlag failed, result=" + result);
        }
    }
}
