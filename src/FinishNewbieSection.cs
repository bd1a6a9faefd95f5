/// <summary>
/// Newbie-guide completion statuses (NewbieGuideManager.HasCompletedStatus) that end a section.
/// </summary>
public static class FinishNewbieSection
{
    /// <summary>
    /// The teaching battle is done (the guide reports 40 after it).
    /// </summary>
    public const int BattleFinish = 40;
}
