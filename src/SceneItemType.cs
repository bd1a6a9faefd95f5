/// <summary>
/// Scene item kinds numbered 0 (None) to 3 (CrackDrop).
/// </summary>
public enum SceneItemType
{
	None,
	CanCrackUp,
	CrackExplode,
	CrackDrop
}
