/// <summary>
/// Play mode: None 0, PVEPlayMode 1, PVPPlayMode 2.
/// </summary>
public enum PlayModeType
{
	None,
	PVEPlayMode,
	PVPPlayMode
}
