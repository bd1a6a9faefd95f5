/*
 * Reads a heartbeat reply: a byte counter and a millisecond send time turned into a DateTime,
 * passed to the heart controller.
 */
using System;

public class ScHeart : NetMessageCommand
{
    public byte ID;//收到心跳的次数
    public DateTime SendTime;//发送时间 
    public override void ReadData()
    {
        ID = ReadByte();
        SendTime = ((long)ReadLong()).MillisecondsToDateTime();
    }
    public override bool Execut()
    {
        GameSystem.Instance.GameBaseController.HeartController.OnReceivedHeart(this);
        return true;
    }
}
