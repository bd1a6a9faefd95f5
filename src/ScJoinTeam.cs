/// <summary>
/// 加入组队结果
/// </summary>
public class ScJoinTeam : NetMessageCommand
{
    public int RoomID;
    public byte RoomType;
    public int Result;

    public ScJoinTeam()
    {
        
    }
    public override void ReadData()
    {
        Result = ReadInt();
        if (Result == 1)
        {
            RoomID = ReadInt();
            RoomType = ReadByte();
        }
    }

    public override bool Execut()
    {
        // The waiting indicator is closed first, for every result, and then the code is forwarded;
        // RoomID and RoomType stay 0 unless the code was 1.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.OnReceiveJoinTeam(Result, RoomID, RoomType);
        return true;
    }
}
