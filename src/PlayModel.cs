/// <summary>
/// t_playmodel_templete.modelType values (the MatchMode numbers).
/// </summary>
public enum PlayModel : sbyte
{
    /// <summary>
    /// The PVE lightning (闪电) battle, MatchMode.ShanDianMatch.
    /// </summary>
    PVE_LightningMatch = (sbyte)MatchMode.ShanDianMatch
}
