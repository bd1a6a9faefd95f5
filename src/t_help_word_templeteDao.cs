using Net.Model;

/// <summary>
/// Row layout: 1 field in declaration order (1 string). Strings carry a 2-byte length. Read and
/// write order must stay identical.
/// </summary>
public class t_help_word_templeteDao : DataAccess<t_help_word_templete>
{
    public override t_help_word_templete ReadData()
    {
        t_help_word_templete t = new t_help_word_templete();
        t.help_word = ReadString();
        return t;
    }

    public override void WriteData(t_help_word_templete t)
    {
        Write(t.help_word);

        base.WriteData(t);
    }
}
