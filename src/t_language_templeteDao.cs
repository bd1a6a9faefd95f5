using Net.Model;

/// <summary>
/// Row layout: 4 fields in declaration order (2 ints, 2 strings). Numbers are big-endian and
/// strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_language_templeteDao : DataAccess<t_language_templete>
{
    public override t_language_templete ReadData()
    {
        t_language_templete t = new t_language_templete();
        t.id = ReadInt();
        t.name = ReadString();
        t.res_id = ReadString();
        t.isEnable = ReadInt();
        return t;
    }

    public override void WriteData(t_language_templete t)
    {
        Write(t.id);
        Write(t.name);
        Write(t.res_id);
        Write(t.isEnable);

        base.WriteData(t);
    }
}
