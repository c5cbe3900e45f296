/*
 * Schedules and cancels local Android notifications on one high-importance channel. The channel is
 * registered the first time Show or Remove is called. Init also clears notifications already on
 * screen, and inited makes it run once per process.
 */
using UnityEngine;
using Unity.Notifications.Android;
using System;

public class LocalNotif : MonoBehaviour
{
    const string ChannelId = "DefaultChannel";

    static bool inited;

    static AndroidNotificationChannel _channel;
    
    static void Init()
    {
        if (inited)
            return;

        _channel = new AndroidNotificationChannel()
        {
            Id = ChannelId,
            Name = "Default Channel",
            Importance = Unity.Notifications.Android.Importance.High,
            Description = "Generic notifications",
        };

        AndroidNotificationCenter.RegisterNotificationChannel(_channel);
        AndroidNotificationCenter.CancelAllDisplayedNotifications();

        inited = true;
    }

    public static int Show(DateTime time,string title,string message)
    {
        // Past or present times schedule nothing and return -1. Future times become whole seconds
        // by truncation, so 90.7 seconds from now becomes 90.
        if (time > DateTime.Now)
        {
            return Show((long)(time - DateTime.Now).TotalSeconds,  title, message);
        }

        return -1;
    }

    public static int Show(long afterSeconds, string title, string message)
    {
        if (!inited)
            Init();
    
        AndroidNotification notification = new AndroidNotification
        {
            Title = title,
            Text = message,
            FireTime = DateTime.Now.AddSeconds(afterSeconds)
        };

        // The returned id is what Remove takes to cancel this notification.
        return AndroidNotificationCenter.SendNotification(notification, ChannelId);
    }

    public static void Remove(int code)
    {
        if (!inited)
            Init();

        AndroidNotificationCenter.CancelScheduledNotification(code);
    }

}
