using Net.Model;

/// <summary>
/// Row layout: 3 fields in declaration order (3 ints). Numbers are big-endian and strings carry a
/// 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_shop_templeteDao : DataAccess<t_shop_templete>
{
    public override t_shop_templete ReadData()
    {
        t_shop_templete t = new t_shop_templete();
        t.id = ReadInt();
        t.goods_price = ReadInt();
        t.goods_num = ReadInt();
        return t;
    }

    public override void WriteData(t_shop_templete t)
    {
        Write(t.id);
        Write(t.goods_price);
        Write(t.goods_num);

        base.WriteData(t);
    }
}
