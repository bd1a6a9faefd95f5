/// <summary>
/// Tank grades: None is zero, then A through D numbered one to four.
/// </summary>
public enum TankPinzhi
{
	None,
	A,
	B,
	C,
	D
}
