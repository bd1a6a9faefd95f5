using Net.Model;

/// <summary>
/// Row layout: 3 fields in declaration order (3 ints). Numbers are big-endian and strings carry a
/// 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_level_tili_templeteDao : DataAccess<t_level_tili_templete>
{
    public override t_level_tili_templete ReadData()
    {
        t_level_tili_templete t = new t_level_tili_templete();
        t.level = ReadInt();
        t.add_tili = ReadInt();
        t.exchange_coin_base = ReadInt();
        return t;
    }

    public override void WriteData(t_level_tili_templete t)
    {
        Write(t.level);
        Write(t.add_tili);
        Write(t.exchange_coin_base);

        base.WriteData(t);
    }
}
