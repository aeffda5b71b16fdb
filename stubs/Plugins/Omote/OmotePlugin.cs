// Stand-in for the push-notification and tracking plug-in's OmotePlugin component: no device here, so nothing is
// shown or sent; the local notifications that the game schedules are kept by label until cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

public class OmotePlugin : MonoBehaviour
{
    // The scheduled local notifications: label and time.
    private readonly Dictionary<string, DateTime> scheduled = new Dictionary<string, DateTime>();

    public void SendConversion(string userId)
    {
    }

    public void SendSession()
    {
    }

    public void ScheduleLocalNotification(string message, DateTime date, string label, LocalNotificationPriority priority, int notificationId)
    {
        scheduled[label] = date;
    }

    public void CancelLocalNotification(string label)
    {
        scheduled.Remove(label);
    }

    public void CancelAllLocalNotification()
    {
        scheduled.Clear();
    }

    public void SetNotificationsEnabled(bool enabled)
    {
    }
}
