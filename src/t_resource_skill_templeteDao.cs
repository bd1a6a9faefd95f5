using Net.Model;

/// <summary>
/// Row layout: 7 fields in declaration order (7 strings). Strings carry a 2-byte length. Read and
/// write order must stay identical.
/// </summary>
public class t_resource_skill_templeteDao : DataAccess<t_resource_skill_templete>
{
    public override t_resource_skill_templete ReadData()
    {
        t_resource_skill_templete t = new t_resource_skill_templete();
        t.id = ReadString();
        t.skill_icon = ReadString();
        t.button_icon = ReadString();
        t.bullet_ID = ReadString();
        t.gunpoint_effect = ReadString();
        t.hit_wall_effect = ReadString();
        t.hit_tank_effect = ReadString();
        return t;
    }

    public override void WriteData(t_resource_skill_templete t)
    {
        Write(t.id);
        Write(t.skill_icon);
        Write(t.button_icon);
        Write(t.bullet_ID);
        Write(t.gunpoint_effect);
        Write(t.hit_wall_effect);
        Write(t.hit_tank_effect);

        base.WriteData(t);
    }
}
