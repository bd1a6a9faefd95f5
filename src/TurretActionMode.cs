/// <summary>
/// Turret commands: rotate left, rotate right, or stop, after zero-valued None.
/// </summary>
public enum TurretActionMode
{
	None,
	TurretLeftRotate,
	TurretRightRotate,
	Stop
}
