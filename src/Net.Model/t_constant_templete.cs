namespace Net.Model
{
    /// <summary>
    /// A named game parameter; value is text and is parsed by ResourseManager.GetGameParam*Value.
    /// </summary>
    public class t_constant_templete
    {
        public int id;
        public string name;
        public string value;
    }
}
