// Stand-in for the UTNotifications local-notification plug-in: keeps and prints each scheduled notification.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
	public class ScheduledNotification
	{
		public DateTime triggerAt;
		public string title;
		public int id;
	}

	public class Manager
	{
		public static readonly Manager Instance = new Manager();
		public List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

		public bool Initialize(bool willHandleReceivedNotifications, int startId, bool incrementalId)
		{
			return true;
		}

		public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData, string notificationProfile, int badgeNumber)
		{
			ScheduledNotification n = new ScheduledNotification { triggerAt = DateTime.Now.AddSeconds(triggerInSeconds), title = title, id = id };
			Scheduled.Add(n);
			Console.WriteLine("Notification " + id + " scheduled for " + n.triggerAt.ToString("yyyy-MM-dd HH:mm:ss") + ": " + title + " - " + text);
		}
	}
}

namespace UTNotifications.AndroidSettings
{
	// Android-only options; the scripts import the namespace but use none of them.
	internal static class Options { }
}
