/// <summary>
/// PVE difficulty: None 0, then Simple, Middle and Advanced at 1 to 3.
/// </summary>
public enum PVEDifficultyLevel
{
	None,
	Simple,
	Middle,
	Advanced
}
