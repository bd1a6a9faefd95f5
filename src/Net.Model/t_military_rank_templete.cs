namespace Net.Model
{
    /// <summary>
    /// One military rank of the season honour ranking.
    /// </summary>
    public class t_military_rank_templete
    {
        public int id;

        /// <summary>
        /// MilitaryGroup value.
        /// </summary>
        public int military_group;

        public int military_level;
        public string word_military;
        public int end_honor;

        /// <summary>
        /// Bonus in hundredths of a percent.
        /// </summary>
        public int add_hp_percent;

        /// <summary>
        /// Bonus in hundredths of a percent.
        /// </summary>
        public int add_att_percent;

        public string reward;
    }
}
