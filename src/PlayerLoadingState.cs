/// <summary>
/// Byte-sized load progress: None 0, Loading 1, LoadComplate 2.
/// </summary>
public enum PlayerLoadingState : byte
{
	None,
	Loading,
	LoadComplate
}
