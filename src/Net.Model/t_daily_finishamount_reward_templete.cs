namespace Net.Model
{
    /// <summary>
    /// Reward for finishing a number of daily tasks.
    /// </summary>
    public class t_daily_finishamount_reward_templete
    {
        public int Amount;

        /// <summary>
        /// Word key; {0} is replaced by Amount.
        /// </summary>
        public string Content;
    }
}
