/// <summary>
/// 取消匹配结果
/// </summary>
public class ScCancelMatch : NetMessageCommand
{
    public bool IsCancel;
    public int RoomID;

    public ScCancelMatch()
    {
    }
    /// <summary>
    /// The cancel flag and the room ID are always present and read in that order before
    /// base.ReadData; both go unchanged to the matching controller.
    /// </summary>
    public override void ReadData()
    {
        IsCancel = ReadBool();
        RoomID = ReadInt();
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamMatchingController.OnCancelMatch(IsCancel, RoomID);
        return true;
    }
}
