/// <summary>
/// Login push of the player's privacy settings: who may add the player as a friend and who may
/// invite the player to a team (one byte each, the values SettingWindowContorller sends).
/// </summary>
public class ScSettingInfo : NetMessageCommand
{
    public byte AddFriendState;
    public byte TeamInvitedState;

    public override void ReadData()
    {
        base.ReadData();
        AddFriendState = ReadByte();
        TeamInvitedState = ReadByte();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UserSettingManager.UserSettingInfo.AddFriendState = AddFriendState;
        GameSystem.Instance.UserSettingManager.UserSettingInfo.TeamInvitedState = TeamInvitedState;
        return true;
    }
}
