using Net.Model;

/// <summary>
/// Row layout: 11 fields in declaration order (8 ints, 3 strings). Numbers are big-endian and
/// strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_daily_quest_templeteDao : DataAccess<t_daily_quest_templete>
{
    public override t_daily_quest_templete ReadData()
    {
        t_daily_quest_templete t = new t_daily_quest_templete();
        t.id = ReadInt();
        t.task_id = ReadInt();
        t.task_type = ReadInt();
        t.seq_index = ReadInt();
        t.sequence_id = ReadInt();
        t.description = ReadString();
        t.threshold = ReadInt();
        t.accumulation = ReadInt();
        t.prop_rewards = ReadString();
        t.item_rewards = ReadString();
        t.jump_to_window = ReadInt();
        return t;
    }

    public override void WriteData(t_daily_quest_templete t)
    {
        Write(t.id);
        Write(t.task_id);
        Write(t.task_type);
        Write(t.seq_index);
        Write(t.sequence_id);
        Write(t.description);
        Write(t.threshold);
        Write(t.accumulation);
        Write(t.prop_rewards);
        Write(t.item_rewards);
        Write(t.jump_to_window);

        base.WriteData(t);
    }
}
