/// <summary>
/// Ways a tank unlocks, from level or honour through always unlocked.
/// </summary>
public enum TankUnLockType
{
	None,
	LevelUnlock,
	HonourUnlock,
	VIPUnlock,
	TankUnlock,
	ActivityUnLock,
	SevenLoginUnlock,
	MaxPartLevelAndSkillLevel,
	AlwaysUnlock
}
