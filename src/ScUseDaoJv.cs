/// <summary>
/// Reply to UseDaoJv in battle: the prop used and how many of it remain equipped.
/// </summary>
public class ScUseDaoJv : NetMessageCommand
{
    public bool IsSuccess;
    public int ResultCode;
    public int DaojvTemplateID;
    public int DaojvRemainCount;

    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = ReadBool();
        ResultCode = ReadInt();
        DaojvTemplateID = ReadInt();
        DaojvRemainCount = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnCurrentUserUseDaojv(IsSuccess, ResultCode, DaojvTemplateID, DaojvRemainCount);
        return true;
    }
}
