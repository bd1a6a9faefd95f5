/*
 * Serializes the whole GameBaseData as one stream by walking a fixed static table list, where each
 * entry pairs a factory for the row Dao with a getter and a setter for the matching GameBaseData
 * field. ReadData makes an empty GameBaseData and lets each entry read its block and assign it.
 * WriteData has each entry fetch its rows and hand them to a new Dao. The per-table code is
 * generic over the row type, so a new table needs one list entry plus a field, and the entry's
 * position in the list fixes where its block sits in the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Net.Model;

/// <summary>
/// Reads and writes the GameBaseData bundle: every table one after the other, each as an int row
/// count followed by its rows in the layout of its t_*_templeteDao. Reading and writing walk the
/// same table list, so the two stay symmetric.
/// </summary>
public class GameBaseDataDao
{
    /// <summary>
    /// The tables in bundle order.
    /// </summary>
    private static readonly TableBase[] _tables = new TableBase[]
    {
        new Table<t_achievement_templete>(() => new t_achievement_templeteDao(), d => d.t_achievement_templete_List, (d, rows) => d.t_achievement_templete_List = rows),
        new Table<t_activity_templete>(() => new t_activity_templeteDao(), d => d.t_activity_templete_List, (d, rows) => d.t_activity_templete_List = rows),
        new Table<t_activity_notice_templete>(() => new t_activity_notice_templeteDao(), d => d.t_activity_notice_templete_List, (d, rows) => d.t_activity_notice_templete_List = rows),
        new Table<t_aim_need_system_level_templete>(() => new t_aim_need_system_level_templeteDao(), d => d.t_aim_need_system_level_templete_List, (d, rows) => d.t_aim_need_system_level_templete_List = rows),
        new Table<t_buff_templete>(() => new t_buff_templeteDao(), d => d.t_buff_templete_List, (d, rows) => d.t_buff_templete_List = rows),
        new Table<t_chip_templete>(() => new t_chip_templeteDao(), d => d.t_chip_templete_List, (d, rows) => d.t_chip_templete_List = rows),
        new Table<t_constant_templete>(() => new t_constant_templeteDao(), d => d.t_constant_templete_List, (d, rows) => d.t_constant_templete_List = rows),
        new Table<t_daily_quest_templete>(() => new t_daily_quest_templeteDao(), d => d.t_daily_quest_templete_List, (d, rows) => d.t_daily_quest_templete_List = rows),
        new Table<t_discount_templete>(() => new t_discount_templeteDao(), d => d.t_discount_templete_List, (d, rows) => d.t_discount_templete_List = rows),
        new Table<t_drop_res_templete>(() => new t_drop_res_templeteDao(), d => d.t_drop_res_templete_List, (d, rows) => d.t_drop_res_templete_List = rows),
        new Table<t_error_code_templete>(() => new t_error_code_templeteDao(), d => d.t_error_code_templete_List, (d, rows) => d.t_error_code_templete_List = rows),
        new Table<t_exploit_templete>(() => new t_exploit_templeteDao(), d => d.t_exploit_templete_List, (d, rows) => d.t_exploit_templete_List = rows),
        new Table<t_help_word_templete>(() => new t_help_word_templeteDao(), d => d.t_help_word_templete_List, (d, rows) => d.t_help_word_templete_List = rows),
        new Table<t_item_templete>(() => new t_item_templeteDao(), d => d.t_item_templete_List, (d, rows) => d.t_item_templete_List = rows),
        new Table<t_language_templete>(() => new t_language_templeteDao(), d => d.t_language_templete_List, (d, rows) => d.t_language_templete_List = rows),
        new Table<t_level_templete>(() => new t_level_templeteDao(), d => d.t_level_templete_List, (d, rows) => d.t_level_templete_List = rows),
        new Table<t_level_tili_templete>(() => new t_level_tili_templeteDao(), d => d.t_level_tili_templete_List, (d, rows) => d.t_level_tili_templete_List = rows),
        new Table<t_map_templete>(() => new t_map_templeteDao(), d => d.t_map_templete_List, (d, rows) => d.t_map_templete_List = rows),
        new Table<t_military_rank_templete>(() => new t_military_rank_templeteDao(), d => d.t_military_rank_templete_List, (d, rows) => d.t_military_rank_templete_List = rows),
        new Table<t_national_flag_templete>(() => new t_national_flag_templeteDao(), d => d.t_national_flag_templete_List, (d, rows) => d.t_national_flag_templete_List = rows),
        new Table<t_player_tank_templete>(() => new t_player_tank_templeteDao(), d => d.t_player_tank_templete_List, (d, rows) => d.t_player_tank_templete_List = rows),
        new Table<t_playmodel_templete>(() => new t_playmodel_templeteDao(), d => d.t_playmodel_templete_List, (d, rows) => d.t_playmodel_templete_List = rows),
        new Table<t_resource_skill_templete>(() => new t_resource_skill_templeteDao(), d => d.t_resource_skill_templete_List, (d, rows) => d.t_resource_skill_templete_List = rows),
        new Table<t_scence_item_templete>(() => new t_scence_item_templeteDao(), d => d.t_scence_item_templete_List, (d, rows) => d.t_scence_item_templete_List = rows),
        new Table<t_scence_item_details_templete>(() => new t_scence_item_details_templeteDao(), d => d.t_scence_item_details_templete_List, (d, rows) => d.t_scence_item_details_templete_List = rows),
        new Table<t_seven_login_templete>(() => new t_seven_login_templeteDao(), d => d.t_seven_login_templete_List, (d, rows) => d.t_seven_login_templete_List = rows),
        new Table<t_shop_templete>(() => new t_shop_templeteDao(), d => d.t_shop_templete_List, (d, rows) => d.t_shop_templete_List = rows),
        new Table<t_skin_templete>(() => new t_skin_templeteDao(), d => d.t_skin_templete_List, (d, rows) => d.t_skin_templete_List = rows),
        new Table<t_tank_base_templete>(() => new t_tank_base_templeteDao(), d => d.t_tank_base_templete_List, (d, rows) => d.t_tank_base_templete_List = rows),
        new Table<t_tank_part_details_templete>(() => new t_tank_part_details_templeteDao(), d => d.t_tank_part_details_templete_List, (d, rows) => d.t_tank_part_details_templete_List = rows),
        new Table<t_tank_part_types_templete>(() => new t_tank_part_types_templeteDao(), d => d.t_tank_part_types_templete_List.ToArray(), (d, rows) => d.t_tank_part_types_templete_List = new List<t_tank_part_types_templete>(rows)),
        new Table<t_tank_skill_templete>(() => new t_tank_skill_templeteDao(), d => d.t_tank_skill_templete_List, (d, rows) => d.t_tank_skill_templete_List = rows),
        new Table<t_tank_skill_upgrade_templete>(() => new t_tank_skill_upgrade_templeteDao(), d => d.t_tank_skill_upgrade_templete_List, (d, rows) => d.t_tank_skill_upgrade_templete_List = rows),
        new Table<t_tank_unlock_templete>(() => new t_tank_unlock_templeteDao(), d => d.t_tank_unlock_templete_List, (d, rows) => d.t_tank_unlock_templete_List = rows),
        new Table<t_time_templete>(() => new t_time_templeteDao(), d => d.t_time_templete_List, (d, rows) => d.t_time_templete_List = rows),
        new Table<t_vip_templete>(() => new t_vip_templeteDao(), d => d.t_vip_templete_List, (d, rows) => d.t_vip_templete_List = rows),
        new Table<t_window_type_templete>(() => new t_window_type_templeteDao(), d => d.t_window_type_templete_List, (d, rows) => d.t_window_type_templete_List = rows)
    };

    /// <summary>
    /// Reads every table from reader in bundle order.
    /// </summary>
    public GameBaseData ReadData(BinaryReader reader)
    {
        // A new object is built on every call, so an earlier result that is already in use is
        // never touched by a later read.
        GameBaseData data = new GameBaseData();
        // Blocks carry no tags or offsets, so this loop must visit tables in exactly the order
        // WriteData used. If a table throws part way, the exception leaves this method and no
        // partial result is returned.
        for (int i = 0; i < _tables.Length; i++)
        {
            _tables[i].Read(reader, data);
        }
        return data;
    }

    /// <summary>
    /// Writes every table of data to writer in bundle order; ReadData reads it back.
    /// </summary>
    public void WriteData(BinaryWriter writer, GameBaseData data)
    {
        // Only the table blocks are written, with no header, version or table count, so a stream
        // can be read back only by code with the same table list in the same order.
        for (int i = 0; i < _tables.Length; i++)
        {
            _tables[i].Write(writer, data);
        }
    }

    /// <summary>
    /// One table of the bundle.
    /// </summary>
    private abstract class TableBase
    {
        /// <summary>
        /// A non-generic base lets tables with different row types sit in one array and be driven
        /// by one loop.
        /// </summary>
        public abstract void Read(BinaryReader reader, GameBaseData data);

        /// <summary>
        /// Must write exactly the bytes that Read for the same table consumes, or every later block
        /// is misaligned.
        /// </summary>
        public abstract void Write(BinaryWriter writer, GameBaseData data);
    }

    /// <summary>
    /// A table of rows of type T: the Dao that reads and writes its rows, and the GameBaseData
    /// field that holds them.
    /// </summary>
    private class Table<T> : TableBase
    {
        /// <summary>
        /// Called once per Read or Write, so each pass gets a new Dao bound to the stream passed
        /// in, and no Dao outlives one table.
        /// </summary>
        private readonly Func<DataAccess<T>> _createDao;
        /// <summary>
        /// Must yield an array. For the List-backed table the lambda copies with ToArray, so
        /// writing never changes the field.
        /// </summary>
        private readonly Func<GameBaseData, T[]> _getRows;
        /// <summary>
        /// Replaces the whole field with the rows just read instead of adding to what was there.
        /// </summary>
        private readonly Action<GameBaseData, T[]> _setRows;

        public Table(Func<DataAccess<T>> createDao, Func<GameBaseData, T[]> getRows, Action<GameBaseData, T[]> setRows)
        {
            _createDao = createDao;
            _getRows = getRows;
            _setRows = setRows;
        }

        public override void Read(BinaryReader reader, GameBaseData data)
        {
            // The array from ReadAll goes straight into the setter, so after this call the field
            // holds exactly this block's rows.
            _setRows(data, _createDao().InitReader(reader).ReadAll());
        }

        public override void Write(BinaryWriter writer, GameBaseData data)
        {
            // The getter runs just before the write, so the rows written are whatever the field
            // holds at that moment.
            _createDao().InitWriter(writer).WriteAll(_getRows(data));
        }
    }
}
