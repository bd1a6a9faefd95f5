/*
 * Uses the same wire layout and handler as ScCreateNationalFlag: a result int, then a flag int
 * only when the result is 1. Both values go to OnReceiveNationalFlag, with the flag left at 0 on
 * failure.
 */
using NetWork;

public class ScReceiveNationalFlag : NetMessageCommand
{
    private int _result;
    private int _nationalFlag;

    public override void ReadData()
    {
        base.ReadData();
        _result = ReadInt();
        if (_result == 1)
        {
            _nationalFlag = ReadInt();
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerBaseInfo.OnReceiveNationalFlag(_result,_nationalFlag);
        return true;
    }
}
