namespace Net.Model
{
    /// <summary>
    /// A kind of tank part.
    /// </summary>
    public class t_tank_part_types_templete
    {
        public int detail_type_id;
        public string name;
        public string description;

        /// <summary>
        /// TankPartType value.
        /// </summary>
        public int detail_position;

        public int max_level;
        public string res;

        /// <summary>
        /// "tankID:maxLevel|..."
        /// </summary>
        public string tank_id_maxlevel;
    }
}
