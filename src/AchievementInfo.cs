/// <summary>
/// Plain holder for one achievement's template ID, progress value and state.
/// </summary>
public class AchievementInfo
{
    public int AchievementTemplateID { get; set; }

    public int CurrentValue { get; set; }

    public AchievementState State { get; set; }

    public int SequenceId { get; set; }
}
