/// <summary>
/// Guide contract with Begining and End calls plus a SendLog hook.
/// </summary>
public interface INewbieGuide
{
	void Begining();

	void End();

	void SendLog();
}
