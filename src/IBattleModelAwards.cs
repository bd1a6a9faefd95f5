/// <summary>
/// Awards window contract: builds UI, opens, receives IBattleAwards, and reports closing through
/// CloseWindowBack.
/// </summary>
public interface IBattleModelAwards
{
	void InitUI();

	void OpenWindow();

	void ReciveBattleAwards(IBattleAwards awards);

	void ShowRaecord();

	System.Action CloseWindowBack { get; set; }

	UnityEngine.GameObject gameObject { get; }
}
