using Net.Model;

/// <summary>
/// Row layout: 2 fields in declaration order (1 int, 1 string). Numbers are big-endian and strings
/// carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_error_code_templeteDao : DataAccess<t_error_code_templete>
{
    public override t_error_code_templete ReadData()
    {
        t_error_code_templete t = new t_error_code_templete();
        t.id = ReadInt();
        t.word_id = ReadString();
        return t;
    }

    public override void WriteData(t_error_code_templete t)
    {
        Write(t.id);
        Write(t.word_id);

        base.WriteData(t);
    }
}
