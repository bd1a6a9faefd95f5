namespace Net.Model
{
    /// <summary>
    /// One achievement step. Rows of the same achievement_id are chained through next_round_index.
    /// </summary>
    public class t_achievement_templete
    {
        public int id;
        public int achievement_id;
        public int next_round_index;

        /// <summary>
        /// Word key of the title; "##" in it is replaced by threshold.
        /// </summary>
        public string achievement_name;

        /// <summary>
        /// Word key of the description; "##" in it is replaced by threshold.
        /// </summary>
        public string description;

        /// <summary>
        /// Value the progress must reach.
        /// </summary>
        public int threshold;

        public string operation;
        public int seq_index;
        public int accumulation;
        public string prop_rewards;
        public string item_rewards;
        public int sequence_id;
    }
}
