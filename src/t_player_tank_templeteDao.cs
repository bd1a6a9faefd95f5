/*
 * Converts one player tank row to and from the stream, field by field; GameBaseDataDao reaches it
 * through ReadAll and WriteAll, once per row. ReadData makes a new row and fills it in stream
 * order. WriteData emits the same fields in the same order before calling the base method, so a
 * row written here reads back unchanged.
 */
using Net.Model;

/// <summary>
/// Row layout: 29 fields in declaration order (18 ints, 11 strings). Numbers are big-endian and
/// strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_player_tank_templeteDao : DataAccess<t_player_tank_templete>
{
    public override t_player_tank_templete ReadData()
    {
        // A new object is made on every call, so rows returned by ReadAll never share state.
        t_player_tank_templete t = new t_player_tank_templete();
        t.id = ReadInt();
        t.name = ReadString();
        t.description = ReadString();
        t.res_id = ReadInt();
        t.enabled = ReadInt();
        t.tank_sequence = ReadInt();
        t.tank_pinzhi = ReadString();
        t.tonnage_type = ReadInt();
        t.features = ReadString();
        t.high_features = ReadString();
        t.tank_features_description = ReadString();
        t.p_hp = ReadInt();
        t.p_attack = ReadInt();
        t.p_armor = ReadInt();
        t.p_movement = ReadInt();
        t.p_rpm = ReadInt();
        t.p_crit_value = ReadInt();
        t.p_distance3 = ReadInt();
        // p_prop is the one string within the stat block, between p_distance3 and cost_cy_coin.
        // Inserting a field anywhere shifts every value after it.
        t.p_prop = ReadString();
        t.cost_cy_coin = ReadInt();
        t.cost_cy_diamond = ReadInt();
        t.next_star_id = ReadInt();
        t.starlevel_up_condition = ReadString();
        t.starlevel_up_skill_condition = ReadString();
        t.skill_levelup_condition = ReadString();
        t.skill_group_id = ReadString();
        t.skill_id = ReadInt();
        t.skill2_id = ReadInt();
        t.tank_common_skill = ReadInt();
        return t;
    }

    public override void WriteData(t_player_tank_templete t)
    {
        Write(t.id);
        Write(t.name);
        Write(t.description);
        Write(t.res_id);
        Write(t.enabled);
        Write(t.tank_sequence);
        Write(t.tank_pinzhi);
        Write(t.tonnage_type);
        Write(t.features);
        Write(t.high_features);
        Write(t.tank_features_description);
        Write(t.p_hp);
        Write(t.p_attack);
        Write(t.p_armor);
        Write(t.p_movement);
        Write(t.p_rpm);
        Write(t.p_crit_value);
        Write(t.p_distance3);
        Write(t.p_prop);
        Write(t.cost_cy_coin);
        Write(t.cost_cy_diamond);
        Write(t.next_star_id);
        Write(t.starlevel_up_condition);
        Write(t.starlevel_up_skill_condition);
        Write(t.skill_levelup_condition);
        Write(t.skill_group_id);
        Write(t.skill_id);
        Write(t.skill2_id);
        Write(t.tank_common_skill);

        // The base call runs after the last field, so anything it writes follows the row's own
        // bytes.
        base.WriteData(t);
    }
}
