namespace Net.Model
{
    /// <summary>
    /// One placed scene item: its item type, position and rotation.
    /// </summary>
    public class t_scence_item_details_templete
    {
        public int id;

        /// <summary>
        /// Id of the t_scence_item_templete row.
        /// </summary>
        public int type_id;

        public float px;
        public float py;
        public float pz;
        public float rx;
        public float ry;
        public float rz;
        public float rw;
    }
}
