/// <summary>
/// Task categories Daily, Dekaron, MouthCard and VipTask follow None, numbered sequentially.
/// </summary>
public enum TaskType
{
	None,
	Daily,
	Dekaron,
	MouthCard,
	VipTask
}
