/*
 * Reads and writes achievement template records in the DataAccess binary format. ReadData consumes
 * the fields in exactly the order WriteData emits them: ints as 4 reversed bytes and strings as a
 * 2-byte length followed by UTF-8 bytes.
 */
using Net.Model;

public class t_achievement_templeteDao : DataAccess<t_achievement_templete>
{
    public override t_achievement_templete ReadData()
    {
        t_achievement_templete t = new t_achievement_templete();
        // The order here must match WriteData field for field, because the stream has no field
        // markers and a swap shifts every later value.
        t.id = ReadInt();
        t.achievement_id = ReadInt();
        t.next_round_index = ReadInt();
        t.achievement_name = ReadString();
        t.description = ReadString();
        t.threshold = ReadInt();
        t.operation = ReadString();
        t.seq_index = ReadInt();
        t.accumulation = ReadInt();
        t.prop_rewards = ReadString();
        t.item_rewards = ReadString();
        t.sequence_id = ReadInt();
        return t;
    }   	

    public override void WriteData(t_achievement_templete t)
    {        
        Write(t.id);
        Write(t.achievement_id);
        Write(t.next_round_index);
        Write(t.achievement_name);
        Write(t.description);
        Write(t.threshold);
        Write(t.operation);
        Write(t.seq_index);
        Write(t.accumulation);
        Write(t.prop_rewards);
        Write(t.item_rewards);
        Write(t.sequence_id);
        
        // The base call adds no bytes, so each record ends after sequence_id.
        base.WriteData(t);
    }   	

}
