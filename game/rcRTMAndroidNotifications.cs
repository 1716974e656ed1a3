/*
 * Schedules local notifications through EtceteraAndroid and records each id it gets back.
 * CancelAllNotifications can then cancel exactly the notifications this instance scheduled and
 * forget them.
 */
using System.Collections.Generic;

public class rcRTMAndroidNotifications : rcRTMBaseNotifications
{
    List<int> scheduledNotificationsIDs = new List<int>();
    public override void ScheduleNotification(int zSecondsFromNow, string zTitle, string zMessage)
    {
        // The message is passed twice and the same small icon name is used for both icon
        // arguments.
        int notificationId = EtceteraAndroid.scheduleNotification(zSecondsFromNow, zTitle, zMessage, zMessage, "rtm_notification_icon_small", "rtm_notification_icon_small", string.Empty, -1);
        scheduledNotificationsIDs.Add(notificationId);
    }

    public override void CancelAllNotifications()
    {
        foreach (int notificationId in scheduledNotificationsIDs)
        {
            EtceteraAndroid.cancelNotification(notificationId);
        }
        // Clearing the list after cancelling stops the same ids from being cancelled again on the
        // next call.
        scheduledNotificationsIDs.Clear();
    }
}
