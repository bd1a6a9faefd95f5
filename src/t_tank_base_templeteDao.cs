using Net.Model;

/// <summary>
/// Row layout: 5 fields in declaration order (3 ints, 2 strings). Numbers are big-endian and
/// strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_tank_base_templeteDao : DataAccess<t_tank_base_templete>
{
    public override t_tank_base_templete ReadData()
    {
        t_tank_base_templete t = new t_tank_base_templete();
        t.id = ReadInt();
        t.name = ReadString();
        t.res_id = ReadString();
        t.tank_group = ReadInt();
        t.starlevel = ReadInt();
        return t;
    }

    public override void WriteData(t_tank_base_templete t)
    {
        Write(t.id);
        Write(t.name);
        Write(t.res_id);
        Write(t.tank_group);
        Write(t.starlevel);

        base.WriteData(t);
    }
}
