/*
 * Maps one t_tank_skill_templete row to and from the binary stream that DataAccess manages, using
 * the base class's typed ReadInt, ReadString and ReadFloat readers and its Write overloads.
 * ReadData and WriteData walk the same field list one to one, and WriteData passes the row on to
 * the base class's WriteData once its own fields are written.
 */
using Net.Model;

/// <summary>
/// Row layout: 33 fields in declaration order (21 ints, 10 strings, 2 floats). Numbers are
/// big-endian and strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_tank_skill_templeteDao : DataAccess<t_tank_skill_templete>
{
    /// <summary>
    /// Builds a fresh row on each call and fills it from wherever the stream currently stands, so
    /// every field added here needs a matching Write at the same spot in WriteData.
    /// </summary>
    public override t_tank_skill_templete ReadData()
    {
        t_tank_skill_templete t = new t_tank_skill_templete();
        t.id = ReadInt();
        t.name = ReadString();
        t.skill_group = ReadInt();
        t.skill_level = ReadInt();
        t.skill_type = ReadInt();
        t.zhudong_beidong = ReadInt();
        t.skill_expression_type = ReadInt();
        t.damage_type = ReadInt();
        t.skill_damage = ReadInt();
        t.skill_CD = ReadInt();
        t.skill_public_CD = ReadInt();
        t.public_CD_group = ReadInt();
        t.skill_time = ReadInt();
        t.skill_ues_times = ReadInt();
        t.skill_attack_num = ReadInt();
        t.skill_attacknum_destination = ReadInt();
        t.skill_shootCD_single = ReadInt();
        // The row's only two floats sit here, between skill_shootCD_single and skill_lock; reading
        // them as ints would misplace every later field.
        t.skill_bullet_speed = ReadFloat();
        t.skill_radius = ReadFloat();
        t.skill_lock = ReadInt();
        t.skill_sequence = ReadInt();
        t.skill_ui_zhanshi = ReadInt();
        t.skill_use_condition_value = ReadInt();
        t.buff_id = ReadString();
        t.skill_res = ReadString();
        t.useEffect = ReadString();
        t.sound_skill = ReadInt();
        t.skill_battle_price = ReadString();
        t.skill_discription = ReadString();
        t.skill_discription_a = ReadString();
        t.skill_discription_b = ReadString();
        t.skill_discription_c = ReadString();
        t.skill_battle_discription = ReadString();
        return t;
    }

    /// <summary>
    /// Each Write overload is picked by the field's declared type at compile time, so retyping a
    /// field changes the bytes written here with no edit, while ReadData's matching Read call must
    /// still be changed by hand.
    /// </summary>
    public override void WriteData(t_tank_skill_templete t)
    {
        Write(t.id);
        Write(t.name);
        Write(t.skill_group);
        Write(t.skill_level);
        Write(t.skill_type);
        Write(t.zhudong_beidong);
        Write(t.skill_expression_type);
        Write(t.damage_type);
        Write(t.skill_damage);
        Write(t.skill_CD);
        Write(t.skill_public_CD);
        Write(t.public_CD_group);
        Write(t.skill_time);
        Write(t.skill_ues_times);
        Write(t.skill_attack_num);
        Write(t.skill_attacknum_destination);
        Write(t.skill_shootCD_single);
        Write(t.skill_bullet_speed);
        Write(t.skill_radius);
        Write(t.skill_lock);
        Write(t.skill_sequence);
        Write(t.skill_ui_zhanshi);
        Write(t.skill_use_condition_value);
        Write(t.buff_id);
        Write(t.skill_res);
        Write(t.useEffect);
        Write(t.sound_skill);
        Write(t.skill_battle_price);
        Write(t.skill_discription);
        Write(t.skill_discription_a);
        Write(t.skill_discription_b);
        Write(t.skill_discription_c);
        Write(t.skill_battle_discription);

        // Runs only after every field above has been written, so anything the base class writes
        // comes after them.
        base.WriteData(t);
    }
}
