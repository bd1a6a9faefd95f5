namespace Net.Model
{
    /// <summary>
    /// Maps a server result code to a word key.
    /// </summary>
    public class t_error_code_templete
    {
        public int id;
        public string word_id;
    }
}
