/*
 * Serializes buff templates as 20 fields in a fixed order, mostly 4-byte ints with string fields
 * for buff_res, buff_icon_name and discription. ReadData and WriteData must keep the same order.
 * The strings sit in the middle of the record, so their lengths shift the position of every later
 * int.
 */
using Net.Model;

public class t_buff_templeteDao : DataAccess<t_buff_templete>
{
    public override t_buff_templete ReadData()
    {
        t_buff_templete t = new t_buff_templete();
        t.id = ReadInt();
        t.buff_value = ReadInt();
        t.value_type = ReadInt();
        t.buff_time = ReadInt();
        t.buff_interval = ReadInt();
        t.buff_type = ReadInt();
        t.recover_or_not = ReadInt();
        t.seconds_or_continue = ReadInt();
        // Two strings come in a row here. Each carries its own 2-byte length, so they can be told
        // apart without a separator.
        t.buff_res = ReadString();
        t.buff_icon_name = ReadString();
        t.buff_res_time = ReadInt();
        t.buff_CD = ReadInt();
        t.buff_rate = ReadInt();
        t.diejia_type = ReadInt();
        t.good_bad = ReadInt();
        t.clear_type = ReadInt();
        // discription is read in this position as a string, between clear_type and sound, so it
        // must be written at the same point.
        t.discription = ReadString();
        t.sound = ReadInt();
        t.keep_type = ReadInt();
        t.buff_type_num = ReadInt();
        return t;
    }   	

    public override void WriteData(t_buff_templete t)
    {        
        Write(t.id);
        Write(t.buff_value);
        Write(t.value_type);
        Write(t.buff_time);
        Write(t.buff_interval);
        Write(t.buff_type);
        Write(t.recover_or_not);
        Write(t.seconds_or_continue);
        Write(t.buff_res);
        Write(t.buff_icon_name);
        Write(t.buff_res_time);
        Write(t.buff_CD);
        Write(t.buff_rate);
        Write(t.diejia_type);
        Write(t.good_bad);
        Write(t.clear_type);
        Write(t.discription);
        Write(t.sound);
        Write(t.keep_type);
        Write(t.buff_type_num);
        
        // Adds no bytes after buff_type_num.
        base.WriteData(t);
    }   	

}
