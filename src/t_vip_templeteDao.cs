using Net.Model;

/// <summary>
/// Row layout: 13 fields in declaration order (10 ints, 3 strings). Numbers are big-endian and
/// strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_vip_templeteDao : DataAccess<t_vip_templete>
{
    public override t_vip_templete ReadData()
    {
        t_vip_templete t = new t_vip_templete();
        t.id = ReadInt();
        t.type = ReadInt();
        t.need_score = ReadInt();
        t.max_oil = ReadInt();
        t.buy_oil_times = ReadInt();
        t.buy_glory_times = ReadInt();
        t.exchange_coin_num = ReadInt();
        t.item_use_times = ReadInt();
        t.exp_rate = ReadInt();
        t.money_rate = ReadInt();
        t.reward_per_day = ReadString();
        t.tequan_discription = ReadString();
        t.title_discription = ReadString();
        return t;
    }

    public override void WriteData(t_vip_templete t)
    {
        Write(t.id);
        Write(t.type);
        Write(t.need_score);
        Write(t.max_oil);
        Write(t.buy_oil_times);
        Write(t.buy_glory_times);
        Write(t.exchange_coin_num);
        Write(t.item_use_times);
        Write(t.exp_rate);
        Write(t.money_rate);
        Write(t.reward_per_day);
        Write(t.tequan_discription);
        Write(t.title_discription);

        base.WriteData(t);
    }
}
