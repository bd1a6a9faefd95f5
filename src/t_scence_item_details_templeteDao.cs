using Net.Model;

/// <summary>
/// Row layout: 9 fields in declaration order (2 ints, 7 floats). Numbers are big-endian and strings
/// carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_scence_item_details_templeteDao : DataAccess<t_scence_item_details_templete>
{
    public override t_scence_item_details_templete ReadData()
    {
        t_scence_item_details_templete t = new t_scence_item_details_templete();
        t.id = ReadInt();
        t.type_id = ReadInt();
        t.px = ReadFloat();
        t.py = ReadFloat();
        t.pz = ReadFloat();
        t.rx = ReadFloat();
        t.ry = ReadFloat();
        t.rz = ReadFloat();
        t.rw = ReadFloat();
        return t;
    }

    public override void WriteData(t_scence_item_details_templete t)
    {
        Write(t.id);
        Write(t.type_id);
        Write(t.px);
        Write(t.py);
        Write(t.pz);
        Write(t.rx);
        Write(t.ry);
        Write(t.rz);
        Write(t.rw);

        base.WriteData(t);
    }
}
