// Stand-in for the UTNotifications local-notification plug-in: prints each scheduled notification.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
	public class Manager
	{
		public static readonly Manager Instance = new Manager();

		public bool Initialize(bool willHandleReceivedNotifications, int startId, bool incrementalId)
		{
			return true;
		}

		public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData, string notificationProfile, int badgeNumber)
		{
			Console.WriteLine("Notification " + id + " scheduled for " + DateTime.Now.AddSeconds(triggerInSeconds).ToString("yyyy-MM-dd HH:mm:ss") + ": " + title + " - " + text);
		}
	}
}

namespace UTNotifications.AndroidSettings
{
	// Android-only options; the scripts import the namespace but use none of them.
	internal static class Options { }
}
