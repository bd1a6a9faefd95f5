/// <summary>
/// Level-up push: the level before and after, shown (or queued during a battle) as the level-up
/// tip.
/// </summary>
public class ScLevelUpgrade : NetMessageCommand
{
    public bool IsSucess;
    public int PreviousChange;
    public int NextChange;

    public override void ReadData()
    {
        base.ReadData();
        IsSucess = ReadBool();
        PreviousChange = ReadInt();
        NextChange = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.OnReceiveLevelUpgrate(this);
        return true;
    }
}
