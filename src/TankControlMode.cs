/// <summary>
/// Control modes: None 0, JiaShiMode 1, CaoKongMode 2.
/// </summary>
public enum TankControlMode
{
	None,
	JiaShiMode,
	CaoKongMode
}
