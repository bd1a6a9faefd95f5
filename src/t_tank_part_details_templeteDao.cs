/*
 * Reads and writes one tank part upgrade row for GameBaseDataDao, and ReadData and WriteData walk
 * the same fields in the same order so a written row reads back unchanged.
 */
using Net.Model;

/// <summary>
/// Row layout: 15 fields in declaration order (15 ints). Numbers are big-endian and strings carry a
/// 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_tank_part_details_templeteDao : DataAccess<t_tank_part_details_templete>
{
    public override t_tank_part_details_templete ReadData()
    {
        // Fields are assigned straight from the stream with no checks, so a level or cost of zero
        // or below is kept exactly as read.
        t_tank_part_details_templete t = new t_tank_part_details_templete();
        t.id = ReadInt();
        t.tank_template_id = ReadInt();
        t.tank_part_type_id = ReadInt();
        t.level = ReadInt();
        t.req_level_template_id = ReadInt();
        t.aa_hp = ReadInt();
        t.aa_attack = ReadInt();
        t.aa_armor = ReadInt();
        t.aa_movement = ReadInt();
        t.aa_rpm = ReadInt();
        t.aa_crit_rate = ReadInt();
        t.aa_distance = ReadInt();
        t.cost_cy_coin = ReadInt();
        t.cost_cy_diamond = ReadInt();
        t.cost_time_seconds = ReadInt();
        return t;
    }

    public override void WriteData(t_tank_part_details_templete t)
    {
        Write(t.id);
        Write(t.tank_template_id);
        Write(t.tank_part_type_id);
        Write(t.level);
        Write(t.req_level_template_id);
        Write(t.aa_hp);
        Write(t.aa_attack);
        Write(t.aa_armor);
        Write(t.aa_movement);
        Write(t.aa_rpm);
        Write(t.aa_crit_rate);
        Write(t.aa_distance);
        Write(t.cost_cy_coin);
        Write(t.cost_cy_diamond);
        Write(t.cost_time_seconds);

        // The last step of the row, after cost_time_seconds, so anything it writes follows every
        // field.
        base.WriteData(t);
    }
}
