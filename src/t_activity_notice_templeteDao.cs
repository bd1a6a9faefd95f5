/*
 * Serializes activity notice templates: an id followed by nine pairs, each a before_min int then a
 * notice_content string. ReadData and WriteData walk the pairs in the same order, from 1 to 9. A
 * record's size therefore depends only on the lengths of its nine strings.
 */
using Net.Model;

public class t_activity_notice_templeteDao : DataAccess<t_activity_notice_templete>
{
    public override t_activity_notice_templete ReadData()
    {
        t_activity_notice_templete t = new t_activity_notice_templete();
        t.id = ReadInt();
        // Each pair is an int and then a string. Reading them as string then int would take the
        // first two bytes of the int as a string length.
        t.before_min_1 = ReadInt();
        t.notice_content_1 = ReadString();
        t.before_min_2 = ReadInt();
        t.notice_content_2 = ReadString();
        t.before_min_3 = ReadInt();
        t.notice_content_3 = ReadString();
        t.before_min_4 = ReadInt();
        t.notice_content_4 = ReadString();
        t.before_min_5 = ReadInt();
        t.notice_content_5 = ReadString();
        t.before_min_6 = ReadInt();
        t.notice_content_6 = ReadString();
        t.before_min_7 = ReadInt();
        t.notice_content_7 = ReadString();
        t.before_min_8 = ReadInt();
        t.notice_content_8 = ReadString();
        t.before_min_9 = ReadInt();
        t.notice_content_9 = ReadString();
        return t;
    }   	

    public override void WriteData(t_activity_notice_templete t)
    {        
        // Write out the same interleaved sequence that ReadData expects, pair 1 through pair 9.
        Write(t.id);
        Write(t.before_min_1);
        Write(t.notice_content_1);
        Write(t.before_min_2);
        Write(t.notice_content_2);
        Write(t.before_min_3);
        Write(t.notice_content_3);
        Write(t.before_min_4);
        Write(t.notice_content_4);
        Write(t.before_min_5);
        Write(t.notice_content_5);
        Write(t.before_min_6);
        Write(t.notice_content_6);
        Write(t.before_min_7);
        Write(t.notice_content_7);
        Write(t.before_min_8);
        Write(t.notice_content_8);
        Write(t.before_min_9);
        Write(t.notice_content_9);
        
        // Adds nothing after the last notice string.
        base.WriteData(t);
    }   	

}
