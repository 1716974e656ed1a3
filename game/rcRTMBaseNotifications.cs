/// <summary>
/// Platform contract: schedule one notification a number of seconds from now, or cancel all
/// scheduled.
/// </summary>
public abstract class rcRTMBaseNotifications
{
    public abstract void ScheduleNotification(int zSecondsFromNow, string zTitle, string zMessage);
    public abstract void CancelAllNotifications();
}
