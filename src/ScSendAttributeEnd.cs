/*
 * Carries nothing beyond the base read. Its Execut tells GameBaseController, through
 * OnUserBaseInfoReceiveComplate, that the user's base info has all arrived.
 */
using NetWork;

public class ScSendAttributeEnd : NetMessageCommand
{
    public override void ReadData()
    {
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.GameBaseController.OnUserBaseInfoReceiveComplate();
        return true;
    }
}
