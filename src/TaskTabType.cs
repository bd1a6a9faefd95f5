/// <summary>
/// Task tabs: daily, achievement and PVE, numbered one to three after None.
/// </summary>
public enum TaskTabType
{
	None,
	DailyTaskTab,
	AchievementTab,
	PVE
}
