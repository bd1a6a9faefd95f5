namespace Net.Model
{
    /// <summary>
    /// Resources of a skill; id is the skill_res of t_tank_skill_templete.
    /// </summary>
    public class t_resource_skill_templete
    {
        public string id;
        public string skill_icon;
        public string button_icon;
        public string bullet_ID;
        public string gunpoint_effect;
        public string hit_wall_effect;
        public string hit_tank_effect;
    }
}
