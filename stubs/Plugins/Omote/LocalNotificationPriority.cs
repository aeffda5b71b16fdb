// Stand-in for the push-notification plug-in's LocalNotificationPriority (the priority of a scheduled local notification).
public enum LocalNotificationPriority
{
    Normal
}
