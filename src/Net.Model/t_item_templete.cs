namespace Net.Model
{
    /// <summary>
    /// One prop (daojv) item.
    /// </summary>
    public class t_item_templete
    {
        public int id;
        public string name;
        public string description;
        public string short_description;

        /// <summary>
        /// PropType value.
        /// </summary>
        public int item_type;

        /// <summary>
        /// PropertyType value of the effect.
        /// </summary>
        public int property_type;

        public int property_value;

        /// <summary>
        /// Tank skill id (or skill group) the item triggers.
        /// </summary>
        public int skill;

        /// <summary>
        /// Icon sprite / resource id.
        /// </summary>
        public string res_id;

        /// <summary>
        /// Resource id of the 3D model.
        /// </summary>
        public string mod_res;

        public int coin;
        public int diamond;

        /// <summary>
        /// Items in one pack.
        /// </summary>
        public int sell_num;

        public int sell_coin;

        /// <summary>
        /// 1 when the item can be sold.
        /// </summary>
        public int sell_or_not;
    }
}
