using System;
using Android.App;
using Android.Content;

namespace Salad
{
	/// <summary>
	/// What a daily reminder says and when: the app derives one and names it in its
	/// LocalReminderReceiver.
	/// </summary>
	public abstract class LocalReminderConfig
	{
		protected LocalReminderConfig(Context context)
		{
			Context = context;
		}

		public Context Context { get; }
		public abstract long DelayInSeconds { get; }
		public abstract bool CanShow { get; }
		public abstract string Title { get; }
		public abstract string Content { get; }
		public abstract int Icon { get; }
	}

	/// <summary>
	/// On BOOT_COMPLETED it sets an alarm aimed at itself, DelayInSeconds ahead. When the alarm
	/// comes it posts the reminder (if CanShow), whose tap opens TActivity, and sets the next one.
	/// </summary>
	public abstract class LocalReminderReceiver<TReceiver, TConfig, TActivity> : BroadcastReceiver
		where TReceiver : BroadcastReceiver
		where TConfig : LocalReminderConfig
		where TActivity : Activity
	{
		public override void OnReceive(Context context, Intent intent)
		{
			var config = (TConfig)Activator.CreateInstance(typeof(TConfig), context);

			// The alarm's intent has no action; boot only sets the first alarm.
			if (intent.Action != Intent.ActionBootCompleted && config.CanShow)
			{
				new NotificationHelper(context)
					.CreateChannel(config.Title)
					.CreateIntent(typeof(TActivity))
					.SetIcon(config.Icon)
					.SetTitle(config.Title)
					.SetContent(config.Content)
					.Notify();
			}

			var alarm = PendingIntent.GetBroadcast(context, 0, new Intent(context, typeof(TReceiver)), PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
			var alarms = (AlarmManager)context.GetSystemService(Context.AlarmService);
			alarms.Set(AlarmType.Rtc, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + config.DelayInSeconds * 1000, alarm);
		}
	}
}
