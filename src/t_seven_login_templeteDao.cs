using Net.Model;

/// <summary>
/// Row layout: 5 fields in declaration order (2 ints, 3 strings). Numbers are big-endian and
/// strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_seven_login_templeteDao : DataAccess<t_seven_login_templete>
{
    public override t_seven_login_templete ReadData()
    {
        t_seven_login_templete t = new t_seven_login_templete();
        t.id = ReadInt();
        t.day_index = ReadInt();
        t.prop_rewards = ReadString();
        t.item_rewards = ReadString();
        t.chip_rewards = ReadString();
        return t;
    }

    public override void WriteData(t_seven_login_templete t)
    {
        Write(t.id);
        Write(t.day_index);
        Write(t.prop_rewards);
        Write(t.item_rewards);
        Write(t.chip_rewards);

        base.WriteData(t);
    }
}
