/// <summary>
/// Login push of the seven-day login reward state.
/// </summary>
public class ScSevenLoginInfo : NetMessageCommand
{
    public int Result;
    /// <summary>
    /// 1 while the seven-day run is not complete.
    /// </summary>
    public byte SevenLogin;
    public int SevenAwardID;
    /// <summary>
    /// Whether today's reward can be collected.
    /// </summary>
    public byte ReceiveState;

    public override void ReadData()
    {
        base.ReadData();
        Result = ReadInt();
        SevenLogin = ReadByte();
        SevenAwardID = ReadInt();
        ReceiveState = ReadByte();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerSevenLoginAwardInfo.OnReceiveSevenLoginAwardInfo(Result, SevenLogin, SevenAwardID, ReceiveState);
        return true;
    }
}
