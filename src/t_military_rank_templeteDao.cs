using Net.Model;

/// <summary>
/// Row layout: 8 fields in declaration order (6 ints, 2 strings). Numbers are big-endian and
/// strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_military_rank_templeteDao : DataAccess<t_military_rank_templete>
{
    public override t_military_rank_templete ReadData()
    {
        t_military_rank_templete t = new t_military_rank_templete();
        t.id = ReadInt();
        t.military_group = ReadInt();
        t.military_level = ReadInt();
        t.word_military = ReadString();
        t.end_honor = ReadInt();
        t.add_hp_percent = ReadInt();
        t.add_att_percent = ReadInt();
        t.reward = ReadString();
        return t;
    }

    public override void WriteData(t_military_rank_templete t)
    {
        Write(t.id);
        Write(t.military_group);
        Write(t.military_level);
        Write(t.word_military);
        Write(t.end_honor);
        Write(t.add_hp_percent);
        Write(t.add_att_percent);
        Write(t.reward);

        base.WriteData(t);
    }
}
