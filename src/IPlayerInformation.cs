/// <summary>
/// Player profile record with settable fields: ResultCode, a long ShowUID, the name, a VIP template
/// and int battle statistics such as wins and damage.
/// </summary>
public interface IPlayerInformation
{
	int ResultCode { get; set; }

	long ShowUID { get; set; }

	string Name { get; set; }

	int VipTemplateID { get; set; }

	int BattleNum { get; set; }

	int WinNum { get; set; }

	int WinRate { get; set; }

	int MVPNum { get; set; }

	int KillTankNum { get; set; }

	int DeathNum { get; set; }

	int HitRate { get; set; }

	int TotalDamage { get; set; }
}
