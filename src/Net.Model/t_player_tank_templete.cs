namespace Net.Model
{
    /// <summary>
    /// One tank at one star level as the player owns it. res_id is the id of its
    /// t_tank_base_templete row.
    /// </summary>
    public class t_player_tank_templete
    {
        public int id;
        public string name;
        public string description;

        /// <summary>
        /// Id of the t_tank_base_templete row (model, group and star level).
        /// </summary>
        public int res_id;

        public int enabled;
        public int tank_sequence;

        /// <summary>
        /// Quality letter A to D (see GetTankPinzhi).
        /// </summary>
        public string tank_pinzhi;

        /// <summary>
        /// TankType value.
        /// </summary>
        public int tonnage_type;

        public string features;
        public string high_features;
        public string tank_features_description;
        public int p_hp;
        public int p_attack;
        public int p_armor;
        public int p_movement;
        public int p_rpm;
        public int p_crit_value;
        public int p_distance3;
        public string p_prop;
        public int cost_cy_coin;
        public int cost_cy_diamond;

        /// <summary>
        /// Player tank template id of the next star level; 0 at the top.
        /// </summary>
        public int next_star_id;

        public string starlevel_up_condition;

        /// <summary>
        /// "group,level|group,level".
        /// </summary>
        public string starlevel_up_skill_condition;

        public string skill_levelup_condition;

        /// <summary>
        /// Comma separated skill groups.
        /// </summary>
        public string skill_group_id;

        public int skill_id;
        public int skill2_id;
        public int tank_common_skill;
    }
}
