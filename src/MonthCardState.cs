/// <summary>
/// Month-card claim states 1 to 3; the default zero matches no member.
/// </summary>
public enum MonthCardState
{
	NotHave = 1,
	NotRecive,
	AlreadyRecive
}
