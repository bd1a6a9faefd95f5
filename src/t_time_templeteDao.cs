using Net.Model;

/// <summary>
/// Row layout: 11 fields in declaration order (1 int, 9 sbytes, 1 string). Numbers are big-endian
/// and strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_time_templeteDao : DataAccess<t_time_templete>
{
    public override t_time_templete ReadData()
    {
        t_time_templete t = new t_time_templete();
        t.id = ReadInt();
        t.time_type = ReadSByte();
        t.from_month = ReadSByte();
        t.from_day = ReadSByte();
        t.from_hour = ReadSByte();
        t.from_minuter = ReadSByte();
        t.to_month = ReadSByte();
        t.to_day = ReadSByte();
        t.to_hour = ReadSByte();
        t.to_minuter = ReadSByte();
        t.note = ReadString();
        return t;
    }

    public override void WriteData(t_time_templete t)
    {
        Write(t.id);
        Write(t.time_type);
        Write(t.from_month);
        Write(t.from_day);
        Write(t.from_hour);
        Write(t.from_minuter);
        Write(t.to_month);
        Write(t.to_day);
        Write(t.to_hour);
        Write(t.to_minuter);
        Write(t.note);

        base.WriteData(t);
    }
}
