/*
 * When this object loads, initializes the notification manager and schedules one local reminder,
 * with id 1 and the product name as title, 86400 seconds ahead.
 */
using UTNotifications;
using UTNotifications.AndroidSettings;

using UnityEngine;

public class NotificationHandler : MonoBehaviour {

    private void Awake()
    {
        Manager.Instance.Initialize(false, 0, false);
        Manager.Instance.ScheduleNotification(86400, ProjectSelector.instance.ProductName, "Come back and play exciting levels?", 1, null ,null, -1);
    }
}
