using System;
using Android.App;
using Android.Content;

namespace Salad
{
	/// <summary>
	/// Builds a notification step by step: its channel, the activity a tap opens (with extras),
	/// icon, title and text; Notify posts it.
	/// </summary>
	public class NotificationHelper
	{
		const string ChannelId = "rsg-notifications";

		readonly Context context;
		readonly NotificationManager manager;
		readonly Notification.Builder builder;
		Intent intent;

		public NotificationHelper(Context context)
		{
			this.context = context;
			manager = (NotificationManager)context.GetSystemService(Context.NotificationService);
			builder = new Notification.Builder(context, ChannelId).SetAutoCancel(true);
		}

		public NotificationHelper CreateChannel(string name)
		{
			manager.CreateNotificationChannel(new NotificationChannel(ChannelId, name, NotificationImportance.Default));
			return this;
		}

		public NotificationHelper CreateIntent(Type activity)
		{
			intent = new Intent(context, activity);
			return this;
		}

		public NotificationHelper PutIntentExtra(string key, string value)
		{
			intent.PutExtra(key, value);
			return this;
		}

		public NotificationHelper SetIcon(int icon)
		{
			builder.SetSmallIcon(icon);
			return this;
		}

		public NotificationHelper SetTitle(string title)
		{
			builder.SetContentTitle(title);
			return this;
		}

		public NotificationHelper SetContent(string content)
		{
			builder.SetContentText(content);
			return this;
		}

		public void Notify()
		{
			// Android tells pending intents apart by request code, not extras: each notification
			// gets its own, so a later one neither replaces it nor overwrites its tap extras.
			int id = Environment.TickCount;
			builder.SetContentIntent(PendingIntent.GetActivity(context, id, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable));
			manager.Notify(id, builder.Build());
		}
	}
}
