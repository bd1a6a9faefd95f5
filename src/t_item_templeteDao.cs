using Net.Model;

/// <summary>
/// Row layout: 15 fields in declaration order (10 ints, 5 strings). Numbers are big-endian and
/// strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_item_templeteDao : DataAccess<t_item_templete>
{
    public override t_item_templete ReadData()
    {
        t_item_templete t = new t_item_templete();
        t.id = ReadInt();
        t.name = ReadString();
        t.description = ReadString();
        t.short_description = ReadString();
        t.item_type = ReadInt();
        t.property_type = ReadInt();
        t.property_value = ReadInt();
        t.skill = ReadInt();
        t.res_id = ReadString();
        t.mod_res = ReadString();
        t.coin = ReadInt();
        t.diamond = ReadInt();
        t.sell_num = ReadInt();
        t.sell_coin = ReadInt();
        t.sell_or_not = ReadInt();
        return t;
    }

    public override void WriteData(t_item_templete t)
    {
        Write(t.id);
        Write(t.name);
        Write(t.description);
        Write(t.short_description);
        Write(t.item_type);
        Write(t.property_type);
        Write(t.property_value);
        Write(t.skill);
        Write(t.res_id);
        Write(t.mod_res);
        Write(t.coin);
        Write(t.diamond);
        Write(t.sell_num);
        Write(t.sell_coin);
        Write(t.sell_or_not);

        base.WriteData(t);
    }
}
