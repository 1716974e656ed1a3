/// <summary>
/// A notifications backend that accepts both calls and does nothing with them.
/// </summary>
public class rcRTMDummyNotifications : rcRTMBaseNotifications
{
    public override void ScheduleNotification(int zSecondsFromNow, string zTitle, string zMessage)
    {
    }

    public override void CancelAllNotifications()
    {
    }
}
