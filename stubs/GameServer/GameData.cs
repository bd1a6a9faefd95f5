// Lookups in the game's base data that the server's rules use.
using System.Globalization;
using System.Linq;
using Net.Model;

namespace GameServerStandIn
{
    public class GameData
    {
        private readonly GameBaseData _data;

        public GameData(GameBaseData data)
        {
            _data = data;
        }

        public GameBaseData Base
        {
            get { return _data; }
        }

        /// <summary>A game parameter (t_constant_templete) as an int; 0 when missing.</summary>
        public int ParamInt(string name)
        {
            t_constant_templete row = _data.t_constant_templete_List.FirstOrDefault(p => p.name == name);
            return row == null ? 0 : int.Parse(row.value, CultureInfo.InvariantCulture);
        }

        public string ParamString(string name)
        {
            t_constant_templete row = _data.t_constant_templete_List.FirstOrDefault(p => p.name == name);
            return row == null ? string.Empty : row.value;
        }

        /// <summary>The highest VIP level whose need_score the score reaches.</summary>
        public t_vip_templete VipTemplateByScore(int score)
        {
            return _data.t_vip_templete_List.Where(p => p.need_score <= score).OrderBy(p => p.type).Last();
        }

        public t_vip_templete VipTemplate(int templateID)
        {
            return _data.t_vip_templete_List.First(p => p.id == templateID);
        }

        /// <summary>The oil limit: the max_oil parameter plus the VIP level's extra.</summary>
        public int MaxOil(Account account)
        {
            t_vip_templete vip = _data.t_vip_templete_List.FirstOrDefault(p => p.id == account.VipTemplateID);
            return ParamInt("max_oil") + (vip == null ? 0 : vip.max_oil);
        }

        public t_player_tank_templete Tank(int tankID)
        {
            return _data.t_player_tank_templete_List.First(p => p.id == tankID);
        }
    }
}
