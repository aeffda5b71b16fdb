// Stand-in for the push-notification and tracking plug-in's OmotePlugin component: no device here, so nothing is
// scheduled, shown or sent.
using System;
using UnityEngine;

public class OmotePlugin : MonoBehaviour
{
    public void SendConversion(string userId)
    {
    }

    public void SendSession()
    {
    }

    public void ScheduleLocalNotification(string message, DateTime date, string label, LocalNotificationPriority priority, int notificationId)
    {
    }

    public void CancelLocalNotification(string label)
    {
    }

    public void CancelAllLocalNotification()
    {
    }

    public void SetNotificationsEnabled(bool enabled)
    {
    }
}
