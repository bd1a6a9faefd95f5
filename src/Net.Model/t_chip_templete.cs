namespace Net.Model
{
    /// <summary>
    /// One chip at one level. Mirrors the chip fields the chip messages carry (ScReciveChipInfo).
    /// </summary>
    public class t_chip_templete
    {
        public int id;
        public string name;
        public int chip_type;
        public int level;

        /// <summary>
        /// Pingji value.
        /// </summary>
        public int color;

        /// <summary>
        /// ChipType value stored as text; -1 marks an experience chip.
        /// </summary>
        public string value_type;

        /// <summary>
        /// 1: value is shown as it is; otherwise it is a rate.
        /// </summary>
        public int rate_or_value;

        public string value;
        public int need_exp;
        public int give_exp;
        public int coin;
        public string dis;
        public string dis_add;
        public string icon;
        public int maxlevel;
        public string addition_property;
    }
}
