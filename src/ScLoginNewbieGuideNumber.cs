using System.Collections.Generic;

/// <summary>
/// Login push of the newbie guide progress: the completed status and the guide trigger indices
/// already reported.
/// </summary>
public class ScLoginNewbieGuideNumber : NetMessageCommand
{
    public bool IsSuccess;
    public int CompleteStatus;
    public List<int> TiggerList = new List<int>();

    /// <summary>
    /// Success flag, completed status (int), an int count, then the trigger indices (ints).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = ReadBool();
        CompleteStatus = ReadInt();
        int count = ReadInt();
        for (int i = 0; i < count; i++)
        {
            TiggerList.Add(ReadInt());
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.NewbieGuideManager.ReceiveNewbieGuideCurrentStep(IsSuccess, CompleteStatus, TiggerList);
        return true;
    }
}
