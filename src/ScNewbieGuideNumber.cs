/// <summary>
/// Reply to CsNewbieGuideNumber: the guide progress the server stored, and whether the step gave
/// an award.
/// </summary>
public class ScNewbieGuideNumber : NetMessageCommand
{
    public bool IsSuccess;
    public bool IsAward;
    public int CompleteStatus;

    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = ReadBool();
        IsAward = ReadBool();
        CompleteStatus = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.NewbieGuideManager.ReceiveNembieGuideSyncStep(IsSuccess, IsAward, CompleteStatus);
        return true;
    }
}
