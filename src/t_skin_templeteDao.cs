/*
 * Reads and writes one skin row for GameBaseDataDao, and ReadData and WriteData list the fields in
 * matching order so a written row reads back as it was.
 */
using Net.Model;

/// <summary>
/// Row layout: 17 fields in declaration order (10 ints, 7 strings). Numbers are big-endian and
/// strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_skin_templeteDao : DataAccess<t_skin_templete>
{
    public override t_skin_templete ReadData()
    {
        // A new row per call, filled only from the stream, so no value carries over from a
        // previous row.
        t_skin_templete t = new t_skin_templete();
        t.id = ReadInt();
        t.name = ReadString();
        t.skin_type = ReadInt();
        t.skin_period = ReadInt();
        t.skin_level = ReadInt();
        t.order_num = ReadInt();
        t.cost_type = ReadInt();
        t.skin_price = ReadInt();
        t.unlock_price = ReadInt();
        t.skin_skill = ReadInt();
        t.fire_delay = ReadInt();
        // Every field from here to the end is a string, res_id included, unlike the int res_id of
        // player tank rows.
        t.res_id = ReadString();
        t.res_id_low = ReadString();
        t.res_dongzuotexiao = ReadString();
        t.thumbnail_res_id = ReadString();
        t.description_a = ReadString();
        t.description_b = ReadString();
        return t;
    }

    public override void WriteData(t_skin_templete t)
    {
        Write(t.id);
        Write(t.name);
        Write(t.skin_type);
        Write(t.skin_period);
        Write(t.skin_level);
        Write(t.order_num);
        Write(t.cost_type);
        Write(t.skin_price);
        Write(t.unlock_price);
        Write(t.skin_skill);
        Write(t.fire_delay);
        Write(t.res_id);
        Write(t.res_id_low);
        Write(t.res_dongzuotexiao);
        Write(t.thumbnail_res_id);
        Write(t.description_a);
        Write(t.description_b);

        // Called only after the row's last field, description_b, has been written.
        base.WriteData(t);
    }
}
