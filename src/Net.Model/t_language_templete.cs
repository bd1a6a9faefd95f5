namespace Net.Model
{
    /// <summary>
    /// A selectable language and the resource holding its words.
    /// </summary>
    public class t_language_templete
    {
        public int id;
        public string name;
        public string res_id;
        public int isEnable;
    }
}
