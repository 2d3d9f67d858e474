// Stands in for the Area730 Android local notifications plugin: scheduled notifications are kept in
// Host.Notifications (one per id) and printed; cancelAll and clearAll empty the list.
using System;
using UnityEngine;

namespace Area730.Notifications
{
    public class Notification
    {
        public int Id;
        public string Title;
        public string Body;
        public TimeSpan Delay;

        internal Notification Copy()
        {
            return (Notification)MemberwiseClone();
        }

        public override string ToString()
        {
            return "notification " + Id + " in " + Delay + ": " + Title + " - " + Body;
        }
    }

    public class NotificationBuilder
    {
        private readonly Notification notification = new Notification();

        public NotificationBuilder(int id, string title, string body)
        {
            notification.Id = id;
            notification.Title = title;
            notification.Body = body;
        }

        public NotificationBuilder setId(int id) { notification.Id = id; return this; }
        public NotificationBuilder setDelay(TimeSpan delay) { notification.Delay = delay; return this; }
        // how the phone would show it: not kept
        public NotificationBuilder setLargeIcon(string name) { return this; }
        public NotificationBuilder setSmallIcon(string name) { return this; }
        public NotificationBuilder setColor(string color) { return this; }
        public NotificationBuilder setAutoCancel(bool autoCancel) { return this; }

        public Notification build()
        {
            return notification.Copy();
        }
    }

    public static class AndroidNotifications
    {
        public static void scheduleNotification(Notification notification)
        {
            // A notification with the id of an earlier one replaces it, as on the phone.
            Host.Notifications.RemoveAll(n => n.Id == notification.Id);
            Host.Notifications.Add(notification);
            Host.SdkPrint("Notifications: scheduled " + notification);
        }

        public static void cancelAll()
        {
            Host.Notifications.Clear();
            Host.SdkPrint("Notifications: all cancelled");
        }

        public static void clearAll()
        {
            Host.Notifications.Clear();
            Host.SdkPrint("Notifications: all cleared");
        }
    }
}
