namespace Net.Model
{
    /// <summary>
    /// Reward of one day of the seven-day login.
    /// </summary>
    public class t_seven_login_templete
    {
        public int id;
        public int day_index;
        public string prop_rewards;
        public string item_rewards;
        public string chip_rewards;
    }
}
