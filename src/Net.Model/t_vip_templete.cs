namespace Net.Model
{
    /// <summary>
    /// One VIP level (type) and its privileges.
    /// </summary>
    public class t_vip_templete
    {
        public int id;

        /// <summary>
        /// VIP level.
        /// </summary>
        public int type;

        public int need_score;
        public int max_oil;
        public int buy_oil_times;
        public int buy_glory_times;
        public int exchange_coin_num;
        public int item_use_times;

        /// <summary>
        /// Hundredths of a percent.
        /// </summary>
        public int exp_rate;

        /// <summary>
        /// Hundredths of a percent.
        /// </summary>
        public int money_rate;

        public string reward_per_day;
        public string tequan_discription;
        public string title_discription;
    }
}
