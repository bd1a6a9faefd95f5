namespace Net.Model
{
    /// <summary>
    /// How a tank is unlocked and paid for.
    /// </summary>
    public class t_tank_unlock_templete
    {
        public int id;

        /// <summary>
        /// TankUnLockType value.
        /// </summary>
        public int unlock_type;

        public string unlock_value;
        public string unlock_des;

        /// <summary>
        /// UnlockBuyType value.
        /// </summary>
        public int can_buy_with_lock;

        /// <summary>
        /// UnlockCostType value.
        /// </summary>
        public int UnlockPreCostType;

        /// <summary>
        /// UnlockCostType value.
        /// </summary>
        public int UnlockLaterCostType;
    }
}
