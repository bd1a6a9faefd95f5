/// <summary>
/// 回大厅
/// </summary>
public class ScGotoLobbyTeamComplate : NetMessageCommand
{
    public bool IsSuccess;
    public int Result;

    public ScGotoLobbyTeamComplate()
    {
        
    }
    /// <summary>
    /// A code of 1 sets IsSuccess; any other code leaves it false while Result keeps the raw value.
    /// </summary>
    public override void ReadData()
    {
        Result = ReadInt();
        if (Result == 1)
        {
            IsSuccess = true;
        }
    }

    public override bool Execut()
    {
        return true;
    }
}
