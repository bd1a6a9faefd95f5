/// <summary>
/// Decodes an App Store receipt check: result code 1 marks it verified and is followed by the bill
/// ID, while Execut takes no action and returns true.
/// </summary>
public class ScOnAppstoreGetReceiptInfo : NetMessageCommand
{

    public bool IsVarified;

    public int ResultCode;

    public long BillID;

    public ScOnAppstoreGetReceiptInfo()
    {

    }
    public override void ReadData()
    {
        ResultCode = ReadInt();

        IsVarified = ResultCode == 1 ? true : false;

        if (IsVarified)
        {
            BillID = ReadLong();
        }

        base.ReadData();
    }

    public override bool Execut()
    {

        return true;
    }
}
