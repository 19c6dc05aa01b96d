// Stand-in for the Simple Android Notifications plug-in (global SimpleAndroidNotifications): schedules nothing, records each notification and its delay.
using System.Collections.Generic;

public static class SimpleAndroidNotifications
{
	public sealed class Notification
	{
		public string title;
		public string ticker;
		public string message;
		public int delaySeconds;
	}

	// One entry a call, in call order.
	public static readonly List<Notification> Sent = new List<Notification>();

	public static void SendNotification(string title, string ticker, string message, int delaySeconds)
	{
		Sent.Add(new Notification { title = title, ticker = ticker, message = message, delaySeconds = delaySeconds });
	}
}
