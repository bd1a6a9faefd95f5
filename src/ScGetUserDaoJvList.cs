using System.Collections.Generic;

/// <summary>
/// Login push of the player's props and which of them are equipped in which slot.
/// </summary>
public class ScGetUserDaoJvList : NetMessageCommand
{
    public List<DaoJvItem> DaoJvList = new List<DaoJvItem>();
    public List<EquippedDaoJvItem> EquipmentedDaoJvList = new List<EquippedDaoJvItem>();

    private int[] _daoJvIDs;
    private int[] _daoJvCounts;

    /// <summary>
    /// An int count and per prop its template id and count (ints); then an int count and per
    /// equipped prop its template id (int) and slot (byte).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        int count = ReadInt();
        _daoJvIDs = new int[count];
        _daoJvCounts = new int[count];
        for (int i = 0; i < count; i++)
        {
            _daoJvIDs[i] = ReadInt();
            _daoJvCounts[i] = ReadInt();
        }
        int equippedCount = ReadInt();
        for (int i = 0; i < equippedCount; i++)
        {
            EquippedDaoJvItem equippedItem = new EquippedDaoJvItem();
            equippedItem.EquipmentedDaoJvID = ReadInt();
            equippedItem.DaoJvGridIndex = ReadByte();
            EquipmentedDaoJvList.Add(equippedItem);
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
        GameSystem.Instance.PlayerInfo.PlayerPropInfo.OnReceivePlayerOwnedPropInfo(this);
        return true;
    }
}
