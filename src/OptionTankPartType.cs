/// <summary>
/// Tank part option states: None 0, Update 1, Get 2, NotUpdate 3.
/// </summary>
public enum OptionTankPartType
{
	None,
	Update,
	Get,
	NotUpdate
}
