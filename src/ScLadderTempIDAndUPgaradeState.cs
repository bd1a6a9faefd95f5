/// <summary>
/// Push of the player's ladder rank (t_exploit_templete id), promotion state and merit.
/// </summary>
public class ScLadderTempIDAndUPgaradeState : NetMessageCommand
{
    public bool IsSuccess;
    public int ResultCode;
    public int ExploitTemplateID;
    public PromotionMode PromotionState;
    public int JunGong;

    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = ReadBool();
        ResultCode = ReadInt();
        ExploitTemplateID = ReadInt();
        // The state arrives as one byte and is cast straight to PromotionMode, so a byte outside
        // the enum's named values is passed on as is.
        PromotionState = (PromotionMode)ReadByte();
        JunGong = ReadInt();
    }

    public override bool Execut()
    {
        // All five values, including the success flag and result code, go to PlayerInfo in one
        // call, and nothing is checked here.
        GameSystem.Instance.PlayerInfo.OnReceiveLadderTempIDAndUPgaradeState(IsSuccess, ResultCode, ExploitTemplateID, PromotionState, JunGong);
        return true;
    }
}
