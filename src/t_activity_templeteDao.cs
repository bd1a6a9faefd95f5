/*
 * Serializes activity templates as a fixed sequence of 4-byte ints and length-prefixed strings,
 * ending with pv_type stored in one signed byte. ReadData and WriteData list the fields in the
 * same order, and any new field has to be added at the same position in both.
 */
using Net.Model;

public class t_activity_templeteDao : DataAccess<t_activity_templete>
{
    public override t_activity_templete ReadData()
    {
        t_activity_templete t = new t_activity_templete();
        t.id = ReadInt();
        t.activity_tittle = ReadString();
        t.activity_content = ReadString();
        t.activity_time = ReadInt();
        t.activity_paras = ReadString();
        t.prop_reward = ReadString();
        t.item_reward = ReadString();
        t.chip_reward = ReadString();
        t.tank_reward = ReadInt();
        t.activity_index = ReadInt();
        t.activity_group = ReadInt();
        t.activity_logic_para = ReadString();
        t.activity_icon = ReadString();
		t.activity_notice = ReadInt ();
		// pv_type is the only single-byte field, read with ReadSByte. The Write call at the end
		// must resolve to the sbyte overload, or the byte counts will no longer match.
		t.pv_type = ReadSByte ();
        return t;
    }   	

    public override void WriteData(t_activity_templete t)
    {        
        Write(t.id);
        Write(t.activity_tittle);
        Write(t.activity_content);
        Write(t.activity_time);
        Write(t.activity_paras);
        Write(t.prop_reward);
        Write(t.item_reward);
        Write(t.chip_reward);
        Write(t.tank_reward);
        Write(t.activity_index);
        Write(t.activity_group);
        Write(t.activity_logic_para);
        Write(t.activity_icon);
		Write(t.activity_notice);
		Write(t.pv_type);
        
        // No bytes follow pv_type in a record.
        base.WriteData(t);
    }   	

}
