/*
 * Decodes a national-flag reply in which the flag int is present only when the result is 1. Execut
 * passes both values to OnReceiveNationalFlag, so on failure the flag arrives as its default 0.
 */
using NetWork;

public class ScCreateNationalFlag : NetMessageCommand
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
        GameSystem.Instance.PlayerInfo.PlayerBaseInfo.OnReceiveNationalFlag(_result, _nationalFlag);
        return true;
    }
}
