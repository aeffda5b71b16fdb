// Stand-in for the push-notification and tracking plug-in's OmotePlugin component: no device here, so nothing is shown or sent;
// it keeps the scheduled local notifications by label and whether notifications are on.
using System;
using System.Collections.Generic;
using UnityEngine;

public class OmotePlugin : MonoBehaviour
{
    private readonly Dictionary<string, DateTime> scheduled = new Dictionary<string, DateTime>();
    private bool notificationsEnabled = true;

    public void SendConversion(string userId)
    {
    }

    public void SendSession()
    {
    }

    /// <summary>A notification scheduled under a label replaces the one already under it.</summary>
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
        notificationsEnabled = enabled;
    }
}
