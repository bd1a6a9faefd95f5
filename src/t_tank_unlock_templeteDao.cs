using Net.Model;

/// <summary>
/// Row layout: 7 fields in declaration order (5 ints, 2 strings). Numbers are big-endian and
/// strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_tank_unlock_templeteDao : DataAccess<t_tank_unlock_templete>
{
    public override t_tank_unlock_templete ReadData()
    {
        t_tank_unlock_templete t = new t_tank_unlock_templete();
        t.id = ReadInt();
        t.unlock_type = ReadInt();
        t.unlock_value = ReadString();
        t.unlock_des = ReadString();
        t.can_buy_with_lock = ReadInt();
        t.UnlockPreCostType = ReadInt();
        t.UnlockLaterCostType = ReadInt();
        return t;
    }

    public override void WriteData(t_tank_unlock_templete t)
    {
        Write(t.id);
        Write(t.unlock_type);
        Write(t.unlock_value);
        Write(t.unlock_des);
        Write(t.can_buy_with_lock);
        Write(t.UnlockPreCostType);
        Write(t.UnlockLaterCostType);

        base.WriteData(t);
    }
}
