/// <summary>
/// Part progress: None 0, Updating 1, EnableReceived 2, EnableUpdate 3.
/// </summary>
public enum TankPartStateType
{
	None,
	Updating,
	EnableReceived,
	EnableUpdate
}
