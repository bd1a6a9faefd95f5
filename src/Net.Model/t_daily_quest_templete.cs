namespace Net.Model
{
    /// <summary>
    /// One daily (or VIP / challenge) task.
    /// </summary>
    public class t_daily_quest_templete
    {
        public int id;
        public int task_id;

        /// <summary>
        /// TaskType value.
        /// </summary>
        public int task_type;

        public int seq_index;
        public int sequence_id;
        public string description;

        /// <summary>
        /// Value the progress must reach.
        /// </summary>
        public int threshold;

        /// <summary>
        /// TaskAccumulationType value.
        /// </summary>
        public int accumulation;

        public string prop_rewards;
        public string item_rewards;

        /// <summary>
        /// Window the go button opens; -1 for none.
        /// </summary>
        public int jump_to_window;
    }
}
