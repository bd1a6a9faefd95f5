/// <summary>
/// System message push: a message id (an error-code template id) for the game to show.
/// </summary>
public class ScShowSystemMessage : NetMessageCommand
{
    public int MessageID;

    public override void ReadData()
    {
        base.ReadData();
        MessageID = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.GameBaseController.OnReveiveSystemMessage(MessageID);
        return true;
    }
}
