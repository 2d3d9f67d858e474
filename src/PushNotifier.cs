/*
 * Schedules local Android reminders through the Area730 notifications library. It chooses between
 * a one-off reminder to finish a page and announcements for each batch of new pages, depending on
 * how many release entries the theme defines. Start clears notifications already shown, and each
 * scheduling method cancels all pending ones first.
 */
using UnityEngine;
using Area730.Notifications;

public class PushNotifier : MonoBehaviour
{
    private static bool NotificationFinishPageScheduled = false;
    void Start()
    {
        AndroidNotifications.clearAll();
    }

    public static void ScheduleNotificationFinishColoringPage()
    {
        // Runs only on Android and only with fewer than two release entries, which is exactly when
        // ScheduleNewColoringPagesAvailable does nothing.
        if (!NotificationFinishPageScheduled && Application.platform == RuntimePlatform.Android && SettingsTheme.DaysBeforeReleaseBatchOffColoringPages.Count < 2)
        {
            AndroidNotifications.cancelAll();
            System.TimeSpan ts1 = new System.TimeSpan(24, 0, 0);
            // The reminders come after one day and after seven days, since 168 hours is a week.
            System.TimeSpan ts2 = new System.TimeSpan(168, 0, 0);

            NotificationBuilder builder = new NotificationBuilder(0, SettingsTheme.AppName, SettingsLocale.PushText1);
            builder.setDelay(ts1)
                .setLargeIcon("app_icon")
                .setSmallIcon("ic_stat_action_favorite_outline")
                .setColor("#ff8712")
                .setAutoCancel(true);
            AndroidNotifications.scheduleNotification(builder.build());

            // The builder is reused with a new id, so the second notification does not replace the
            // first.
            builder.setId(2);
            builder.setDelay(ts2);
            AndroidNotifications.scheduleNotification(builder.build());
        }
    }

    public void cancelAllNotifications()
	{
		Debug.Log("Unitytest: cancel all notifications");
		AndroidNotifications.cancelAll();
	}

    public static void ScheduleNewColoringPagesAvailable()
    {
        if (SettingsTheme.DaysBeforeReleaseBatchOffColoringPages.Count > 1)
        {
            AndroidNotifications.cancelAll();

            System.TimeSpan ts;

            NotificationBuilder builder = new NotificationBuilder(0, SettingsTheme.AppName, SettingsLocale.PushTextNew);
            builder.setLargeIcon("app_icon")
                .setSmallIcon("ic_stat_action_favorite_outline")
                .setColor("#ff8712")
                .setAutoCancel(true);

        
            // Each value is a day count used as both the delay and the id, so two entries with the
            // same day count share an id.
            foreach (int i in SettingsTheme.DaysBeforeReleaseBatchOffColoringPages.Values)
            {
                ts = new System.TimeSpan(i, 0, 0, 0);

                builder.setDelay(ts);
                builder.setId(i);

                AndroidNotifications.scheduleNotification(builder.build());
            }
        }
    }
}
