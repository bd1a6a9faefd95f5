namespace Net.Model
{
    /// <summary>
    /// One activity (daily oil, first recharge, mode activities...).
    /// </summary>
    public class t_activity_templete
    {
        public int id;
        public string activity_tittle;
        public string activity_content;

        /// <summary>
        /// Id of the t_time_templete row giving when the activity runs.
        /// </summary>
        public int activity_time;

        public string activity_paras;
        public string prop_reward;
        public string item_reward;
        public string chip_reward;

        /// <summary>
        /// Player tank template id given as reward.
        /// </summary>
        public int tank_reward;

        /// <summary>
        /// Sort order inside activity_group.
        /// </summary>
        public int activity_index;

        /// <summary>
        /// AvtivityGroupType value.
        /// </summary>
        public int activity_group;

        public string activity_logic_para;
        public string activity_icon;
        public int activity_notice;
        public sbyte pv_type;
    }
}
