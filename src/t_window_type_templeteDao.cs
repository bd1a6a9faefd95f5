using Net.Model;

/// <summary>
/// Row layout: 2 fields in declaration order (2 ints). Numbers are big-endian and strings carry a
/// 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_window_type_templeteDao : DataAccess<t_window_type_templete>
{
    public override t_window_type_templete ReadData()
    {
        t_window_type_templete t = new t_window_type_templete();
        t.id = ReadInt();
        t.window_type = ReadInt();
        return t;
    }

    public override void WriteData(t_window_type_templete t)
    {
        Write(t.id);
        Write(t.window_type);

        base.WriteData(t);
    }
}
