using Net.Model;

/// <summary>
/// Row layout: 3 fields in declaration order (1 int, 2 strings). Numbers are big-endian and strings
/// carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_constant_templeteDao : DataAccess<t_constant_templete>
{
    public override t_constant_templete ReadData()
    {
        t_constant_templete t = new t_constant_templete();
        t.id = ReadInt();
        t.name = ReadString();
        t.value = ReadString();
        return t;
    }

    public override void WriteData(t_constant_templete t)
    {
        Write(t.id);
        Write(t.name);
        Write(t.value);

        base.WriteData(t);
    }
}
