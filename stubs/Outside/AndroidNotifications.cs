// Stand-in for Unity Mobile Notifications on Android (Unity.Notifications.Android): shows nothing; keeps the
// registered channels and the scheduled notifications with their ids, so ids and cancellations are real.
using System;
using System.Collections.Generic;

namespace Unity.Notifications.Android
{
    public enum Importance { None, Low, Default, High }

    public class AndroidNotificationChannel
    {
        public string Id, Name, Description;
        public Importance Importance;
    }

    public class AndroidNotification
    {
        public string Title, Text;
        public DateTime FireTime;
    }

    public static class AndroidNotificationCenter
    {
        public static readonly List<AndroidNotificationChannel> channels = new List<AndroidNotificationChannel>();
        /// <summary>Scheduled notifications by id, with their channel id.</summary>
        public static readonly Dictionary<int, (AndroidNotification notification, string channel)> scheduled =
            new Dictionary<int, (AndroidNotification, string)>();
        static int lastId;

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            channels.RemoveAll(c => c.Id == channel.Id);
            channels.Add(channel);
        }

        /// <summary>Drops the notifications whose time has passed (they would have been shown).</summary>
        public static void CancelAllDisplayedNotifications()
        {
            foreach (var id in new List<int>(scheduled.Keys))
                if (scheduled[id].notification.FireTime <= DateTime.Now) scheduled.Remove(id);
        }

        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            scheduled[++lastId] = (notification, channelId);
            return lastId;
        }

        public static void CancelScheduledNotification(int id) { scheduled.Remove(id); }
    }
}
