/// <summary>
/// Six quality levels numbered 0 to 5; the underscored names fall on even values.
/// </summary>
public enum GameQualityLevel
{
	_Fastest,
	Fast,
	_Simple,
	Good,
	_Beautiful,
	Fantastic
}
