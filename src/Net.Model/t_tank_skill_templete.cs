namespace Net.Model
{
    /// <summary>
    /// One tank skill at one level. Times are in milliseconds; damage, rates and condition values
    /// are in hundredths.
    /// </summary>
    public class t_tank_skill_templete
    {
        public int id;
        public string name;
        public int skill_group;
        public int skill_level;
        public int skill_type;

        /// <summary>
        /// SkillZhuDongType value.
        /// </summary>
        public int zhudong_beidong;

        /// <summary>
        /// SkillType value.
        /// </summary>
        public int skill_expression_type;

        /// <summary>
        /// 2: skill_damage is a percentage in hundredths.
        /// </summary>
        public int damage_type;

        public int skill_damage;

        /// <summary>
        /// Cool down in milliseconds.
        /// </summary>
        public int skill_CD;

        /// <summary>
        /// 1 when the skill triggers the public cool down.
        /// </summary>
        public int skill_public_CD;

        public int public_CD_group;
        public int skill_time;
        public int skill_ues_times;
        public int skill_attack_num;
        public int skill_attacknum_destination;

        /// <summary>
        /// Delay between shots in milliseconds.
        /// </summary>
        public int skill_shootCD_single;

        public float skill_bullet_speed;
        public float skill_radius;
        public int skill_lock;
        public int skill_sequence;
        public int skill_ui_zhanshi;
        public int skill_use_condition_value;

        /// <summary>
        /// Comma separated buff ids.
        /// </summary>
        public string buff_id;

        /// <summary>
        /// Id of the t_resource_skill_templete row.
        /// </summary>
        public string skill_res;

        public string useEffect;

        /// <summary>
        /// SoundManager.SoundMode value.
        /// </summary>
        public int sound_skill;

        /// <summary>
        /// "count,price|..." of in-battle purchases.
        /// </summary>
        public string skill_battle_price;

        public string skill_discription;
        public string skill_discription_a;
        public string skill_discription_b;
        public string skill_discription_c;
        public string skill_battle_discription;
    }
}
