namespace Net.Model
{
    /// <summary>
    /// A price discount. discount is in hundredths of a percent (10000 = full price).
    /// </summary>
    public class t_discount_templete
    {
        /// <summary>
        /// Id of the discounted row (a player tank template id when type is 1).
        /// </summary>
        public int discount_id;

        public int type;
        public int discount;
    }
}
