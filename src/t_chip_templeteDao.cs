using Net.Model;

/// <summary>
/// Row layout: 16 fields in declaration order (9 ints, 7 strings). Numbers are big-endian and
/// strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_chip_templeteDao : DataAccess<t_chip_templete>
{
    public override t_chip_templete ReadData()
    {
        t_chip_templete t = new t_chip_templete();
        t.id = ReadInt();
        t.name = ReadString();
        t.chip_type = ReadInt();
        t.level = ReadInt();
        t.color = ReadInt();
        t.value_type = ReadString();
        t.rate_or_value = ReadInt();
        t.value = ReadString();
        t.need_exp = ReadInt();
        t.give_exp = ReadInt();
        t.coin = ReadInt();
        t.dis = ReadString();
        t.dis_add = ReadString();
        t.icon = ReadString();
        t.maxlevel = ReadInt();
        t.addition_property = ReadString();
        return t;
    }

    public override void WriteData(t_chip_templete t)
    {
        Write(t.id);
        Write(t.name);
        Write(t.chip_type);
        Write(t.level);
        Write(t.color);
        Write(t.value_type);
        Write(t.rate_or_value);
        Write(t.value);
        Write(t.need_exp);
        Write(t.give_exp);
        Write(t.coin);
        Write(t.dis);
        Write(t.dis_add);
        Write(t.icon);
        Write(t.maxlevel);
        Write(t.addition_property);

        base.WriteData(t);
    }
}
