using NetProtocol;


/// <summary>
/// Decoded only; no Execut override here, so what runs uses the base behaviour.
/// </summary>
public class ScCrackUpItem : NetMessageCommand
{
    public int ItemId;
    public float Direction;
    public long Uid;

    public override void ReadData()
    {
        base.ReadData();
        this.ItemId = ReadInt();
        this.Direction = ReadFloat();
        this.Uid = ReadLong();
    }
}
