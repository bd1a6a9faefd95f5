

/// <summary>
/// Decoded only: the id is not registered in NetMessagePool and no handler waits for it, so Execut
/// has nothing to hand on.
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

    public override bool Execut()
    {
        return true;
    }
}
