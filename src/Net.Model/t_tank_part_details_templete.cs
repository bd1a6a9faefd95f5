namespace Net.Model
{
    /// <summary>
    /// One tank part at one level and what it adds to the tank.
    /// </summary>
    public class t_tank_part_details_templete
    {
        public int id;
        public int tank_template_id;

        /// <summary>
        /// detail_type_id of the t_tank_part_types_templete row.
        /// </summary>
        public int tank_part_type_id;

        public int level;
        public int req_level_template_id;
        public int aa_hp;
        public int aa_attack;
        public int aa_armor;
        public int aa_movement;
        public int aa_rpm;
        public int aa_crit_rate;
        public int aa_distance;
        public int cost_cy_coin;
        public int cost_cy_diamond;
        public int cost_time_seconds;
    }
}
