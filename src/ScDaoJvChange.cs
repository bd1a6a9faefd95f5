using System.Collections.Generic;

/// <summary>
/// Push of changed prop counts (for example expired props, count 0).
/// </summary>
public class ScDaoJvChange : NetMessageCommand
{
    /// <summary>
    /// 1 for success.
    /// </summary>
    public int ResultCode;
    public List<DaoJvItem> DaoJvList = new List<DaoJvItem>();

    private int[] _daoJvIDs;
    private int[] _daoJvCounts;

    /// <summary>
    /// Result int, an int count, then per prop its template id and new count (ints).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        ResultCode = ReadInt();
        int count = ReadInt();
        _daoJvIDs = new int[count];
        _daoJvCounts = new int[count];
        for (int i = 0; i < count; i++)
        {
            _daoJvIDs[i] = ReadInt();
            _daoJvCounts[i] = ReadInt();
        }
    }

    /// <summary>
    /// The DaoJvItems are built here on the main thread: setting a count of 0 removes the prop
    /// from the player's list.
    /// </summary>
    public override bool Execut()
    {
        for (int i = 0; i < _daoJvIDs.Length; i++)
        {
            DaoJvItem daoJvItem = new DaoJvItem();
            daoJvItem.DaoJvTempleteID = _daoJvIDs[i];
            daoJvItem.DaojvCount = _daoJvCounts[i];
            DaoJvList.Add(daoJvItem);
        }
        GameSystem.Instance.PlayerInfo.PlayerPropInfo.OnDaoJvChange(this);
        return true;
    }
}
