namespace Net.Model
{
    /// <summary>
    /// Resource of an item dropped in battle.
    /// </summary>
    public class t_drop_res_templete
    {
        public int id;
        public string res_id;
    }
}
