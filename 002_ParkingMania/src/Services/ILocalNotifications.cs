using System;

namespace ParkingMania.Services
{
	/// <summary>
	/// Platform side of LocalNotifications: schedules reminders and reports the ones the user
	/// opened. LocalNotificationsAndroid is the Android implementation.
	/// </summary>
	public abstract class ILocalNotifications
	{
		/// <summary>
		/// Raised with the event data given to Schedule when a notification reaches the game.
		/// </summary>
		public event Action<string> LocalNotificationReceived = delegate { };

		public event Action<bool> PermissionChanged = delegate { };

		public abstract void Init();

		public abstract void Destroy();

		public abstract bool HasPermission();

		public abstract void RequestPermission();

		public abstract void Schedule(string text, int secondsSinceNow, string eventData);

		public abstract void EraseAll();

		protected void RaiseLocalNotificationReceived(string eventData)
		{
			LocalNotificationReceived(eventData);
		}
	}
}
