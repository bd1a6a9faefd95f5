namespace Net.Model
{
    /// <summary>
    /// One buff. Values of value_type 1 are plain numbers; other value types are in hundredths of a
    /// percent. Times are in milliseconds.
    /// </summary>
    public class t_buff_templete
    {
        public int id;
        public int buff_value;

        /// <summary>
        /// 1: plain value; otherwise hundredths of a percent.
        /// </summary>
        public int value_type;

        /// <summary>
        /// Duration in milliseconds.
        /// </summary>
        public int buff_time;

        /// <summary>
        /// Interval in hundredths of a second.
        /// </summary>
        public int buff_interval;

        /// <summary>
        /// BuffType / BuffPorperty value.
        /// </summary>
        public int buff_type;

        public int recover_or_not;
        public int seconds_or_continue;

        /// <summary>
        /// Resource id of the effect played while the buff is on.
        /// </summary>
        public string buff_res;

        public string buff_icon_name;
        public int buff_res_time;
        public int buff_CD;

        /// <summary>
        /// Rate in hundredths.
        /// </summary>
        public int buff_rate;

        public int diejia_type;
        public int good_bad;
        public int clear_type;

        /// <summary>
        /// Word key; "#" is replaced by the remaining seconds.
        /// </summary>
        public string discription;

        /// <summary>
        /// SoundManager.SoundMode value.
        /// </summary>
        public int sound;

        /// <summary>
        /// 1: unlimited, 2: lasts buff_time, 3: instant.
        /// </summary>
        public int keep_type;

        public int buff_type_num;

        /// <summary>
        /// The buff value as shown to the player: a plain number for value_type 1, otherwise a
        /// percentage (buff_value is in hundredths of a percent, so 1250 gives "12.5%").
        /// </summary>
        public string GetBuffValueString()
        {
            if (value_type == 1)
            {
                return buff_value.ToString();
            }
            return buff_value / 100f + "%";
        }
    }
}
