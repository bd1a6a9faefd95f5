/// <summary>
/// Reply to CsNewbieGuideTigger: a trigger index the server recorded as passed.
/// </summary>
public class ScNewbieGuideTigger : NetMessageCommand
{
    public bool IsSuccess;
    public ushort Step;

    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = ReadBool();
        Step = ReadShort();
    }

    /// <summary>
    /// The guides test GuidedIndexList for their trigger index to know they are passed, so a
    /// recorded index is added there as well.
    /// </summary>
    public override bool Execut()
    {
        GameSystem.Instance.NewbieGuideManager.OnReceiveNewbieTiggerStep(IsSuccess, Step);
        if (IsSuccess && GameSystem.Instance.NewbieGuideManager.GuidedIndexList != null
            && !GameSystem.Instance.NewbieGuideManager.GuidedIndexList.Contains(Step))
        {
            GameSystem.Instance.NewbieGuideManager.GuidedIndexList.Add(Step);
        }
        return true;
    }
}
