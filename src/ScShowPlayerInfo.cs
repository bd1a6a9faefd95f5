/// <summary>
/// Reply to SendShowPlayerInfo: a player's profile and battle record for the player window.
/// </summary>
public class ScShowPlayerInfo : ScPlayerInformation
{
    public int UserLevel;
    public int UserExp;
    public int SeasonHonor;
    /// <summary>
    /// Season rank; 0 or below means unranked.
    /// </summary>
    public int SeasonTop;
    public int TotalHonor;
    public int TankID;
    /// <summary>
    /// Legion name, empty without a legion.
    /// </summary>
    public string JunTuan;

    /// <summary>
    /// The IPlayerInformation part first, in interface order, then the profile fields.
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        UserLevel = ReadInt();
        UserExp = ReadInt();
        SeasonHonor = ReadInt();
        SeasonTop = ReadInt();
        TotalHonor = ReadInt();
        TankID = ReadInt();
        JunTuan = ReadString();
    }
}
