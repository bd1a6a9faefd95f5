/*
 * Serializes records of three 4-byte fields, id, tank_id and need_aim_level, each read with
 * ReadInt and written in the same order, so every record takes 12 bytes.
 */
using Net.Model;

public class t_aim_need_system_level_templeteDao : DataAccess<t_aim_need_system_level_templete>
{
    public override t_aim_need_system_level_templete ReadData()
    {
        t_aim_need_system_level_templete t = new t_aim_need_system_level_templete();
        t.id = ReadInt();
        t.tank_id = ReadInt();
        t.need_aim_level = ReadInt();
        return t;
    }   	

    public override void WriteData(t_aim_need_system_level_templete t)
    {        
        Write(t.id);
        Write(t.tank_id);
        Write(t.need_aim_level);
        
        base.WriteData(t);
    }   	

}
