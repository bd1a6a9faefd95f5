/*
 * Decodes an account-binding reply made of a result code and a target ID string, read whatever the
 * code is. Execut logs the code and passes both values to the external caller's
 * OnBindAccountComplate.
 */
using NetWork;

public class ScBindAccount : NetMessageCommand
{
    private int _resultCode;
    private string _bindTargetID;

    public override void ReadData()
    {
        _resultCode = ReadInt();
        _bindTargetID = ReadString();
        base.ReadData();
    }

    public override bool Execut()
    {
        Logger.Log("ScBindAccount result:" + _resultCode);
        GameSystem.Instance.ExternalInteractionController.ExternalCaller.OnBindAccountComplate(_resultCode, _bindTargetID);
        return true;
    }
}
