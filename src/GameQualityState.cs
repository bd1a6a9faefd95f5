/// <summary>
/// Quality states numbered 0 to 3, with None as the zero default.
/// </summary>
public enum GameQualityState
{
	None,
	Low,
	In,
	High
}
