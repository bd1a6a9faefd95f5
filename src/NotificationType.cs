/// <summary>
/// Notification codes 1000 and 1001, taken by IExternalCaller.SendNotification.
/// </summary>
public enum NotificationType
{
	TIPS_OIL = 1000,
	TIPS_OUTLINE = 1001
}
