

/// <summary>
/// Decodes an item ID and then a long UID, and passes the command to the scene items controller
/// through OnReceiveItemHit.
/// </summary>
public class ScHitItem : NetMessageCommand
{
    public int ItemId;
    public long Uid;

    public override void ReadData()
    {
        base.ReadData();
        this.ItemId = ReadInt();
        this.Uid = ReadLong();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.SceneItemsController.OnReceiveItemHit(this);
        return true;
    }
}
