/// <summary>
/// None and NotAccumulation both equal 1; Accumulation is 2, StageAccumulation 3.
/// </summary>
public enum TaskAccumulationType
{
	None = 1,
	NotAccumulation = 1,
	Accumulation,
	StageAccumulation
}
