/*
 * Holds one array of rows per base data table. GameBaseDataDao.ReadData fills it through setter
 * lambdas that replace each field whole, and WriteData reads it back through getter lambdas. The
 * fields must match the Dao's table list one to one: a field with no entry there stays at its
 * empty default after a read and is skipped on write. Fields start as zero-length arrays rather
 * than null, so code that loops over a table before any bundle is read sees no rows instead of
 * failing.
 */
using System.Collections.Generic;
using Net.Model;

/// <summary>
/// All base data tables of the game, read in one piece from the GameBaseData bundle by
/// GameBaseDataDao. Every table starts empty.
/// </summary>
public class GameBaseData
{
    /// <summary>
    /// Field order here does not set the bundle order; only the order of GameBaseDataDao's table
    /// list does. Fields can be rearranged freely, but reordering that list changes the stream
    /// layout.
    /// </summary>
    public t_achievement_templete[] t_achievement_templete_List = new t_achievement_templete[0];
    public t_activity_templete[] t_activity_templete_List = new t_activity_templete[0];
    public t_activity_notice_templete[] t_activity_notice_templete_List = new t_activity_notice_templete[0];
    public t_aim_need_system_level_templete[] t_aim_need_system_level_templete_List = new t_aim_need_system_level_templete[0];
    public t_buff_templete[] t_buff_templete_List = new t_buff_templete[0];
    public t_chip_templete[] t_chip_templete_List = new t_chip_templete[0];
    public t_constant_templete[] t_constant_templete_List = new t_constant_templete[0];
    public t_daily_quest_templete[] t_daily_quest_templete_List = new t_daily_quest_templete[0];
    public t_discount_templete[] t_discount_templete_List = new t_discount_templete[0];
    public t_drop_res_templete[] t_drop_res_templete_List = new t_drop_res_templete[0];
    public t_error_code_templete[] t_error_code_templete_List = new t_error_code_templete[0];
    public t_exploit_templete[] t_exploit_templete_List = new t_exploit_templete[0];
    public t_help_word_templete[] t_help_word_templete_List = new t_help_word_templete[0];
    public t_item_templete[] t_item_templete_List = new t_item_templete[0];
    public t_language_templete[] t_language_templete_List = new t_language_templete[0];
    public t_level_templete[] t_level_templete_List = new t_level_templete[0];
    public t_level_tili_templete[] t_level_tili_templete_List = new t_level_tili_templete[0];
    public t_map_templete[] t_map_templete_List = new t_map_templete[0];
    public t_military_rank_templete[] t_military_rank_templete_List = new t_military_rank_templete[0];
    public t_national_flag_templete[] t_national_flag_templete_List = new t_national_flag_templete[0];
    public t_player_tank_templete[] t_player_tank_templete_List = new t_player_tank_templete[0];
    public t_playmodel_templete[] t_playmodel_templete_List = new t_playmodel_templete[0];
    public t_resource_skill_templete[] t_resource_skill_templete_List = new t_resource_skill_templete[0];
    public t_scence_item_templete[] t_scence_item_templete_List = new t_scence_item_templete[0];
    public t_scence_item_details_templete[] t_scence_item_details_templete_List = new t_scence_item_details_templete[0];
    public t_seven_login_templete[] t_seven_login_templete_List = new t_seven_login_templete[0];
    public t_shop_templete[] t_shop_templete_List = new t_shop_templete[0];
    public t_skin_templete[] t_skin_templete_List = new t_skin_templete[0];
    public t_tank_base_templete[] t_tank_base_templete_List = new t_tank_base_templete[0];
    public t_tank_part_details_templete[] t_tank_part_details_templete_List = new t_tank_part_details_templete[0];
    /// <summary>
    /// The only table held as a List rather than an array. The Dao copies it with ToArray when
    /// writing and builds a new List from the rows it reads, so callers may add or remove rows at
    /// run time. A read replaces the List object, so a reference kept to the old one no longer sees
    /// the table.
    /// </summary>
    public List<t_tank_part_types_templete> t_tank_part_types_templete_List = new List<t_tank_part_types_templete>();
    public t_tank_skill_templete[] t_tank_skill_templete_List = new t_tank_skill_templete[0];
    public t_tank_skill_upgrade_templete[] t_tank_skill_upgrade_templete_List = new t_tank_skill_upgrade_templete[0];
    public t_tank_unlock_templete[] t_tank_unlock_templete_List = new t_tank_unlock_templete[0];
    public t_time_templete[] t_time_templete_List = new t_time_templete[0];
    public t_vip_templete[] t_vip_templete_List = new t_vip_templete[0];
    public t_window_type_templete[] t_window_type_templete_List = new t_window_type_templete[0];
}
