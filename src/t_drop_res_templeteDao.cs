using Net.Model;

/// <summary>
/// Row layout: 2 fields in declaration order (1 int, 1 string). Numbers are big-endian and strings
/// carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_drop_res_templeteDao : DataAccess<t_drop_res_templete>
{
    public override t_drop_res_templete ReadData()
    {
        t_drop_res_templete t = new t_drop_res_templete();
        t.id = ReadInt();
        t.res_id = ReadString();
        return t;
    }

    public override void WriteData(t_drop_res_templete t)
    {
        Write(t.id);
        Write(t.res_id);

        base.WriteData(t);
    }
}
