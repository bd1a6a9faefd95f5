using Net.Model;

/// <summary>
/// Row layout: 2 fields in declaration order (1 int, 1 string). Numbers are big-endian and strings
/// carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_national_flag_templeteDao : DataAccess<t_national_flag_templete>
{
    public override t_national_flag_templete ReadData()
    {
        t_national_flag_templete t = new t_national_flag_templete();
        t.id = ReadInt();
        t.national_flag_res = ReadString();
        return t;
    }

    public override void WriteData(t_national_flag_templete t)
    {
        Write(t.id);
        Write(t.national_flag_res);

        base.WriteData(t);
    }
}
