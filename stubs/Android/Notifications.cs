// Stand-in for Mono.Android's notifications, alarms and pending intents (Android.App): recorded and printed, one line each.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
    public enum NotificationImportance { Default = 3 }

    public class NotificationChannel
    {
        /// <summary>
        /// The importance is discarded, where Android keeps it on the channel.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }
    }

    public class Notification
    {
        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId) => notification.ChannelId = channelId;

            public Builder SetSmallIcon(int icon) { notification.Icon = icon; return this; }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            /// <summary>
            /// Ignored, so nothing changes when the notification is tapped.
            /// </summary>
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Notification Build() => notification;
        }

        public string ChannelId { get; private set; }
        public int Icon { get; private set; }
        public string Title { get; private set; }
        public string Text { get; private set; }
        public PendingIntent ContentIntent { get; private set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();

        // What the status bar shows, in the order posted.
        public List<Notification> Posted { get; } = new List<Notification>();

        public void CreateNotificationChannel(NotificationChannel channel) => channels[channel.Id] = channel;

        /// <summary>
        /// An unknown id throws KeyNotFoundException, where Android returns null.
        /// </summary>
        public NotificationChannel GetNotificationChannel(string channelId) => channels[channelId];

        /// <summary>
        /// A notification posted again with the same id is appended to Posted, where Android
        /// replaces the one shown.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            Posted.Add(notification);
            Console.WriteLine($"Notify {id} channel=\"{channels[notification.ChannelId].Name}\" icon={notification.Icon} title=\"{notification.Title}\" text=\"{notification.Text}\" tap={notification.ContentIntent}");
        }
    }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 0x8000000, Immutable = 0x4000000 }

    public class PendingIntent
    {
        readonly Context context;
        readonly bool broadcast;

        PendingIntent(Context context, Intent intent, bool broadcast)
        {
            this.context = context;
            Intent = intent;
            this.broadcast = broadcast;
        }

        public Intent Intent { get; }

        /// <summary>
        /// The request code and flags are ignored, so pending intents are never matched to or
        /// updated from earlier ones as Android does.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent, false);

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent, true);

        // What the system does with it: start the activity, or deliver the broadcast to a new receiver.
        public void Send()
        {
            if (broadcast)
                ((BroadcastReceiver)Activator.CreateInstance(Intent.Component)).OnReceive(context, Intent);
            else
                context.StartActivity(Intent);
        }

        public override string ToString() => "PendingIntent{" + (broadcast ? "broadcast " : "activity ") + Intent + "}";
    }

    public enum AlarmType { Rtc = 1 }

    public record Alarm(AlarmType Type, long TriggerAtMillis, PendingIntent Operation);

    public class AlarmManager : Java.Lang.Object
    {
        // The alarms not yet fired; the system (the host) fires them.
        public List<Alarm> Pending { get; } = new List<Alarm>();

        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Pending.Add(new Alarm(type, triggerAtMillis, operation));
            Console.WriteLine($"AlarmManager.Set {type} {DateTimeOffset.FromUnixTimeMilliseconds(triggerAtMillis):u} {operation}");
        }
    }
}
