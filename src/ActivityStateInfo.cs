/// <summary>
/// The player's state in one running activity, as synced by the server (ScSyncActivityState):
/// which activity template and group, its state, its text, the match mode it applies to, and the
/// time and notice templates that schedule its reminders.
/// </summary>
public class ActivityStateInfo
{
    /// <summary>
    /// The t_activity_templete id.
    /// </summary>
    public int ActivityTempleteID { get; set; }

    public AvtivityGroupType ActivityGroup { get; set; }

    public ActivityState State { get; set; }

    /// <summary>
    /// Text shown for the activity, e.g. on the match-mode card of a multifold-profit activity.
    /// </summary>
    public string ActivityContent { get; set; }

    /// <summary>
    /// The match mode the activity applies to (for multifold-profit activities).
    /// </summary>
    public MatchMode ActivityMathchMode { get; set; }

    /// <summary>
    /// The t_time_templete id giving when the activity runs.
    /// </summary>
    public int ActivityTimeTemplateID { get; set; }

    /// <summary>
    /// The t_activity_notice_templete id giving its reminder texts.
    /// </summary>
    public int ActivityNoticeTemplateID { get; set; }
}
