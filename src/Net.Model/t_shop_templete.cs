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
    }
}
