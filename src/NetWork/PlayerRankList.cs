/*
 * Holds two plain records of per-player battle results: identity, level, team, name, tank, and
 * damage, kill and death counts. RecordItemInfo adds a tank appearance template, a platform name
 * with a byte show flag, a national ID and a total inflicted harm value. Neither class has any
 * logic of its own.
 */
namespace NetWork
{
    public class PlayerRankListEnd
    {
        public long UID { get; set; }
        public int PlayerLevel { get; set; }
        public byte TeamOfPlayer { get; set; }
        public string PlayerName { get; set; }
        public int TankID { get; set; }
        public int TotalHurt { get; set; }
        public int HitKillNum { get; set; }
        public int DiedNum { get; set; }
    }
    public class RecordItemInfo
    {
        public long UID { get; set; }
        public int TankTemplateID { get; set; }
        //修改坦克外形
        public int TankResTemplateID { get; set; }
        public int PlayerLevel { get; set; }
        public byte PlayerDuiWu { get; set; }
        public string PlayerName { get; set; }
        public int TotalHurt { get; set; }
        public int KillNum { get; set; }
        public int DeathNum { get; set; }
        public string PlatformName { get; set; }
        public byte isShowPlatformName { get; set; }
        public int NationalID { get; set; }
        public int TotalInfilctHarm { get; set; }//总击杀伤害
    }
}
