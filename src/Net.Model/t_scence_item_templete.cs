namespace Net.Model
{
    /// <summary>
    /// A kind of scene item.
    /// </summary>
    public class t_scence_item_templete
    {
        public int id;

        /// <summary>
        /// SceneItemType value.
        /// </summary>
        public int type;

        public string res_id;
        public float radius;
    }
}
