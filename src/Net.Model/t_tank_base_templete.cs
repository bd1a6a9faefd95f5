namespace Net.Model
{
    /// <summary>
    /// A tank model at one star level; tanks of one line share tank_group.
    /// </summary>
    public class t_tank_base_templete
    {
        public int id;
        public string name;
        public string res_id;
        public int tank_group;
        public int starlevel;
    }
}
