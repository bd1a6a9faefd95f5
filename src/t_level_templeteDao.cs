using Net.Model;

/// <summary>
/// Row layout: 3 fields in declaration order (3 ints). Numbers are big-endian and strings carry a
/// 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_level_templeteDao : DataAccess<t_level_templete>
{
    public override t_level_templete ReadData()
    {
        t_level_templete t = new t_level_templete();
        t.level = ReadInt();
        t.level_up_req_exp = ReadInt();
        t.buy_tank_diamond = ReadInt();
        return t;
    }

    public override void WriteData(t_level_templete t)
    {
        Write(t.level);
        Write(t.level_up_req_exp);
        Write(t.buy_tank_diamond);

        base.WriteData(t);
    }
}
