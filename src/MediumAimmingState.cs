/// <summary>
/// Aiming availability: None 0, Useable 1, UnUseable 2.
/// </summary>
public enum MediumAimmingState
{
	None,
	Useable,
	UnUseable
}
