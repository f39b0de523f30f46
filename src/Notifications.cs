/*
 * Entry points for local notifications. Scheduling, sending and removal return without doing
 * anything. Only TimeMillis computes a value: milliseconds since Utils.UnixStartTime.
 */
using System;
using UnityEngine;

public static class Notifications
{
    private static DateTime Jan1st1970 = Utils.UnixStartTime;

    public static void ScheduleLocalNotification(DateTime when, string body, string title)
    {
        return;
    }

    public static long TimeMillis(DateTime d)
    {
        // Example: one second after that start gives 1000. Earlier dates give negative values, and
        // the cast truncates any fraction.
        return (long) (d - Jan1st1970).TotalMilliseconds;
    }

    public static void SendNotification(long when, String subject, string message)
    {
        return;
    }

    public static void RemoveAllLocalNotifications()
    {
        return;
    }
}
