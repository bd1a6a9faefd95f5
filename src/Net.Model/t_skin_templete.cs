namespace Net.Model
{
    /// <summary>
    /// One technology (skin) item: its type, period and level.
    /// </summary>
    public class t_skin_templete
    {
        public int id;
        public string name;

        /// <summary>
        /// TechItemType value.
        /// </summary>
        public int skin_type;

        public int skin_period;
        public int skin_level;
        public int order_num;

        /// <summary>
        /// PlayerAttributeType value of the upgrade cost.
        /// </summary>
        public int cost_type;

        public int skin_price;
        public int unlock_price;

        /// <summary>
        /// Tank skill id of the technology.
        /// </summary>
        public int skin_skill;

        public int fire_delay;

        /// <summary>
        /// Lobby resource; for Accelerate technology the flow-light texture name.
        /// </summary>
        public string res_id;

        /// <summary>
        /// Battle resource.
        /// </summary>
        public string res_id_low;

        public string res_dongzuotexiao;
        public string thumbnail_res_id;
        public string description_a;
        public string description_b;

        /// <summary>
        /// Resource name of the flow-light texture of an Accelerate technology: res_id.
        /// </summary>
        public string GetFlowLightResID()
        {
            return res_id;
        }

        /// <summary>
        /// Resource name of the mask that goes with the flow-light texture: res_id followed by
        /// "_mask".
        /// </summary>
        public string GetFlowLightMaskID()
        {
            return res_id + "_mask";
        }

        /// <summary>
        /// The technology prefab for the given state: res_id_low in battle, res_id elsewhere.
        /// </summary>
        public string GetTechRes(GameState gameState)
        {
            return TankBuilder.GetTechRes(this, gameState);
        }
    }
}
