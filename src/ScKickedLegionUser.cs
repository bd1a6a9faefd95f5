/// <summary>
/// Notice to a member who was kicked out of the legion; the body holds only the UserID.
/// </summary>
public class ScKickedLegionUser : NetMessageCommand
{
    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnBeKickedLegion();
        return true;
    }
}
