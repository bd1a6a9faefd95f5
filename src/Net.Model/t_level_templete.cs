namespace Net.Model
{
    /// <summary>
    /// One player level.
    /// </summary>
    public class t_level_templete
    {
        public int level;
        public int level_up_req_exp;
        public int buy_tank_diamond;
    }
}
