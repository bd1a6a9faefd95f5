using Net.Model;

/// <summary>
/// Row layout: 5 fields in declaration order (4 ints, 1 string). Numbers are big-endian and strings
/// carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_tank_skill_upgrade_templeteDao : DataAccess<t_tank_skill_upgrade_templete>
{
    public override t_tank_skill_upgrade_templete ReadData()
    {
        t_tank_skill_upgrade_templete t = new t_tank_skill_upgrade_templete();
        t.id = ReadInt();
        t.tank_part = ReadString();
        t.cy_coin = ReadInt();
        t.cy_diamond = ReadInt();
        t.levelup_time = ReadInt();
        return t;
    }

    public override void WriteData(t_tank_skill_upgrade_templete t)
    {
        Write(t.id);
        Write(t.tank_part);
        Write(t.cy_coin);
        Write(t.cy_diamond);
        Write(t.levelup_time);

        base.WriteData(t);
    }
}
