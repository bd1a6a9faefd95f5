/// <summary>
/// Reply to a settings change: the operate type and the state the server stored.
/// </summary>
public class ScSendFriendOrTeamState : NetMessageCommand
{
    public byte OperateType;
    public byte OperateState;

    public override void ReadData()
    {
        base.ReadData();
        OperateType = ReadByte();
        OperateState = ReadByte();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SettingWindowController.SendFriendOrTeamStateReturn(OperateType, OperateState);
        return true;
    }
}
