using System;
using System.Collections.Generic;

// Local notifications that the device would show at a given time. Here they are kept in a list;
// the device that shows them is not part of the game.
public static class Notifications
{
	public class Notification {
		public DateTime date;
		public string alert;
		public string title;
		public string message;
		public int badge;
	}

	// The notifications scheduled now, earliest request first
	public static readonly List<Notification> scheduled = new List<Notification>();

	public static void ClearNotifications() {
		scheduled.Clear();
	}

	// Sets the device's default look of the notifications (icon, sound); there is no device here.
	public static void SetDefault() {
	}

	public static void CreateSingleNotification(DateTime date, string alert, string title, string message, int badge) {
		Notification notification = new Notification();
		notification.date = date;
		notification.alert = alert;
		notification.title = title;
		notification.message = message;
		notification.badge = badge;
		scheduled.Add(notification);
	}
}
