/*
 * Checks the push and reminder receivers against the Android notification and alarm services. A
 * data message posts a notification whose tap opens MainActivity, a token refresh is logged, and
 * the boot broadcast schedules a daily reminder. Each test counts the notifications posted before
 * it acts, so only its own are checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Firebase.Iid;
using Firebase.Messaging;
using Salad.PushNotifications;
using Xunit;

namespace GinRummy.Tests
{
	public class PushAndReminderTests
	{
		readonly Context context;
		readonly NotificationManager notifications;
		readonly AlarmManager alarms;

		/// <summary>
		/// xUnit creates a new instance for each test, so the application start and the service
		/// lookups run before every test.
		/// </summary>
		public PushAndReminderTests()
		{
			Android.App.Application.Start(typeof(MainActivity).Assembly);
			context = Android.App.Application.Context;
			notifications = (NotificationManager)context.GetSystemService(Context.NotificationService);
			alarms = (AlarmManager)context.GetSystemService(Context.AlarmService);
		}

		[Fact]
		public void DataMessagePostsNotificationWhoseTapOpensMainActivityWithEveryPair()
		{
			var data = new Dictionary<string, string> { ["rsgTitle"] = "Hi", ["rsgBody"] = "Hello", ["rsgPromoId"] = "p1" };
			int before = notifications.Posted.Count;
			new SaladFirebaseMessageReciever().OnMessageReceived(new RemoteMessage(data));

			var posted = Assert.Single(notifications.Posted.Skip(before));
			// The channel's name, the title resource and the icon are app resources, compared by
			// their IDs.
			Assert.Equal(context.Resources.GetString(2130968602), notifications.GetNotificationChannel(posted.ChannelId).Name);
			Assert.Equal(("Hi", "Hello", 2130837530), (posted.Title, posted.Text, posted.Icon));
			Assert.Equal(typeof(MainActivity), posted.ContentIntent.Intent.Component);
			// Every data pair, the promo id included, rides on the tap intent as a string extra.
			Assert.All(data, pair => Assert.Equal(pair.Value, posted.ContentIntent.Intent.GetStringExtra(pair.Key)));
		}

		[Fact]
		public void DataMessageWithoutTitlePostsNothingAndLogsTheError()
		{
			int before = notifications.Posted.Count;
			// Without a title, the receiver logs an error under its tag and posts nothing.
			var log = App.Output(() => new SaladFirebaseMessageReciever().OnMessageReceived(new RemoteMessage(new Dictionary<string, string> { ["rsgBody"] = "Hello" })));

			Assert.Equal(before, notifications.Posted.Count);
			Assert.Contains("E/RSGFirebaseMessageReciever", log);
		}

		[Fact]
		public void TokenRefreshHandsTheNewTokenToTheSdk()
		{
			var log = App.Output(() => new SaladFirebaseIIDService().OnTokenRefresh());

			Assert.Contains("Push token registered: " + FirebaseInstanceId.Instance.Token, log);
		}

		[Fact]
		public void BootSetsAlarmADayAheadThatShowsTheReminderAndSetsTheNext()
		{
			new GinRummyLocalReminderReceiver().OnReceive(context, new Intent(Intent.ActionBootCompleted));
			var alarm = alarms.Pending.Last();
			// 86,400,000 ms is one day, and the alarm must fall no more than ten seconds short of
			// that.
			Assert.InRange(alarm.TriggerAtMillis - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), 86_390_000, 86_400_000);

			int before = notifications.Posted.Count, pending = alarms.Pending.Count;
			// The activity is paused so the game is not in front when the alarm fires, and it is
			// resumed in finally so later tests find it running.
			App.Run(() => App.Activity.PerformPause());
			try
			{
				alarm.Operation.Send();
			}
			finally
			{
				App.Run(() => App.Activity.PerformResume());
			}

			var posted = Assert.Single(notifications.Posted.Skip(before));
			Assert.Equal(context.Resources.GetString(2130968602), posted.Title);
			Assert.Contains(posted.Text, new[] { 2130968604, 2130968605, 2130968606 }.Select(context.Resources.GetString));
			Assert.Equal(typeof(MainActivity), posted.ContentIntent.Intent.Component);
			// Showing the reminder also schedules the next one.
			Assert.Equal(pending + 1, alarms.Pending.Count);
		}

		[Fact]
		public void ReminderWhileTheGameIsInFrontShowsNothing()
		{
			// App.Game is read so the game is up and, with no pause, in front when the receiver
			// runs.
			_ = App.Game;
			int before = notifications.Posted.Count;
			new GinRummyLocalReminderReceiver().OnReceive(context, new Intent(context, typeof(GinRummyLocalReminderReceiver)));

			Assert.Equal(before, notifications.Posted.Count);
		}
	}
}
