using Net.Model;

/// <summary>
/// Row layout: 3 fields in declaration order (3 ints). Numbers are big-endian and strings carry a
/// 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_discount_templeteDao : DataAccess<t_discount_templete>
{
    public override t_discount_templete ReadData()
    {
        t_discount_templete t = new t_discount_templete();
        t.discount_id = ReadInt();
        t.type = ReadInt();
        t.discount = ReadInt();
        return t;
    }

    public override void WriteData(t_discount_templete t)
    {
        Write(t.discount_id);
        Write(t.type);
        Write(t.discount);

        base.WriteData(t);
    }
}
