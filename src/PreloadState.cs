/// <summary>
/// Preload states 1 to 4; None is 1, so the default zero has no name.
/// </summary>
public enum PreloadState
{
	None = 1,
	NotPreload,
	Preloading,
	Preloaded
}
