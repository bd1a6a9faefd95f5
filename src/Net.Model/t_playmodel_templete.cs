namespace Net.Model
{
    /// <summary>
    /// One play mode (match mode).
    /// </summary>
    public class t_playmodel_templete
    {
        public int id;
        public string title;
        public string description;
        public string destination;
        public string rule_description;

        /// <summary>
        /// MatchMode value.
        /// </summary>
        public int modelType;

        /// <summary>
        /// PlayModeType value.
        /// </summary>
        public int pvType;

        public int isShow;
        public int orderByNum;
        public int level_need;
        public int oil_need;
        public string need_item;
        public string reward_type;
        public string res;
    }
}
