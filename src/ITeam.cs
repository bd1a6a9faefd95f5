/// <summary>
/// Team-screen buttons: invite, change tank and begin matching.
/// </summary>
public interface ITeam
{
	void OnBtnInviteUsersTrans();

	void OnBtnShowChangeTank();

	void OnBtnBeginMatch();
}
