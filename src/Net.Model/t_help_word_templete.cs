namespace Net.Model
{
    /// <summary>
    /// A tip shown on the loading screen.
    /// </summary>
    public class t_help_word_templete
    {
        public string help_word;
    }
}
