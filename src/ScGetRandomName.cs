/*
 * Decodes a byte count followed by that many strings, read through ReadStringArray. Execut logs
 * the receipt and passes the names to the current newbie-guide controller.
 */
using NetWork;
using NewbieGuide;

public class ScGetRandomName : NetMessageCommand
{
    public byte Length;
    public string[] NameArray;

    public override void ReadData()
    {
        Length = ReadByte();
        NameArray = ReadStringArray(Length);
    }

    public override bool Execut()
    {
        Logger.Log("得到随机昵称");
        (GameSystem.Instance.NewbieGuideManager.CurGuidingController as GuideCreateRoleMar).GetRandomNames(NameArray);
        return true;
    }

}
