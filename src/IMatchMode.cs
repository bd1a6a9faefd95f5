/// <summary>
/// CreateTeam reports through an out bool whether team creation is allowed.
/// </summary>
public interface IMatchMode
{
	void InitUI();

	void CreateTeam(out bool isEnableCreate);
}
