namespace Net.Model
{
    /// <summary>
    /// A shop item as the analytics see it (same ids as ShopItemTemplate).
    /// </summary>
    public class t_shop_templete
    {
        public int id;
        public int goods_price;
        public int goods_num;

        /// <summary>
        /// The rest of the shop list (ShopItemTemplate's fields), which the server sends in
        /// ScGetShopTemplateList; t_shop_templeteDao leaves them out of the client's base data.
        /// </summary>
        public int presented_num;
        public int goods_type;
        public int goods_state;
        public int hot_state;
        public string goods_pic_name;
        public int order_num;
        public string goods_des;
        public string goods_name;
    }
}
