namespace Net.Model
{
    /// <summary>
    /// Cost and time of one skill upgrade.
    /// </summary>
    public class t_tank_skill_upgrade_templete
    {
        public int id;
        public string tank_part;
        public int cy_coin;
        public int cy_diamond;

        /// <summary>
        /// Seconds.
        /// </summary>
        public int levelup_time;
    }
}
