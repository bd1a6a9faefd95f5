using Net.Model;

/// <summary>
/// Row layout: 7 fields in declaration order (3 ints, 4 strings). Numbers are big-endian and
/// strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_tank_part_types_templeteDao : DataAccess<t_tank_part_types_templete>
{
    public override t_tank_part_types_templete ReadData()
    {
        t_tank_part_types_templete t = new t_tank_part_types_templete();
        t.detail_type_id = ReadInt();
        t.name = ReadString();
        t.description = ReadString();
        t.detail_position = ReadInt();
        t.max_level = ReadInt();
        t.res = ReadString();
        t.tank_id_maxlevel = ReadString();
        return t;
    }

    public override void WriteData(t_tank_part_types_templete t)
    {
        Write(t.detail_type_id);
        Write(t.name);
        Write(t.description);
        Write(t.detail_position);
        Write(t.max_level);
        Write(t.res);
        Write(t.tank_id_maxlevel);

        base.WriteData(t);
    }
}
