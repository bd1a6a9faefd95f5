using Net.Model;

/// <summary>
/// Row layout: 4 fields in declaration order (2 ints, 1 string, 1 float). Numbers are big-endian
/// and strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_scence_item_templeteDao : DataAccess<t_scence_item_templete>
{
    public override t_scence_item_templete ReadData()
    {
        t_scence_item_templete t = new t_scence_item_templete();
        t.id = ReadInt();
        t.type = ReadInt();
        t.res_id = ReadString();
        t.radius = ReadFloat();
        return t;
    }

    public override void WriteData(t_scence_item_templete t)
    {
        Write(t.id);
        Write(t.type);
        Write(t.res_id);
        Write(t.radius);

        base.WriteData(t);
    }
}
