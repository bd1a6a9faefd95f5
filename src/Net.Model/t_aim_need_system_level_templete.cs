namespace Net.Model
{
    /// <summary>
    /// Aim level a tank needs before the aim system opens for it.
    /// </summary>
    public class t_aim_need_system_level_templete
    {
        public int id;
        public int tank_id;
        public int need_aim_level;
    }
}
