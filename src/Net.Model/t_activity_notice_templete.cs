/*
 * Holds one row of notice data, with its nine notices kept as separately numbered fields, so any
 * code reading them must address each pair by its suffix.
 */
namespace Net.Model
{
    /// <summary>
    /// Marquee notices shown before an activity starts: nine pairs of minutes-before and word key.
    /// </summary>
    public class t_activity_notice_templete
    {
        public int id;
        /// <summary>
        /// Goes with notice_content_1 through the shared suffix 1; the same pairing holds for 2 to
        /// 9.
        /// </summary>
        public int before_min_1;
        public string notice_content_1;
        public int before_min_2;
        public string notice_content_2;
        public int before_min_3;
        public string notice_content_3;
        public int before_min_4;
        public string notice_content_4;
        public int before_min_5;
        public string notice_content_5;
        public int before_min_6;
        public string notice_content_6;
        public int before_min_7;
        public string notice_content_7;
        public int before_min_8;
        public string notice_content_8;
        public int before_min_9;
        public string notice_content_9;
    }
}
