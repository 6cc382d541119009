/*
 * Sets up the daily local reminder for this game and registers its boot-completed receiver. The
 * config gives the shared Salad reminder code a delay, a rule for when to show, a title, a message
 * chosen by MessageSelector, and an icon.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Util;
using AndroidUri = Android.Net.Uri;
using Android.Graphics;
using Uri = System.Uri;
using Salad;
using GinRummy;

namespace GinRummy
{
    public class GinRummyLocalReminderConfig : LocalReminderConfig
    {
        public GinRummyLocalReminderConfig(Context context)
            : base(context)
        {
        }

        public override long DelayInSeconds
        {
            get { return GetDelay(); }
        }
        public override bool CanShow
        {
            // A reminder is allowed only when there is no MainActivity instance or the current one
            // is not visible, so it does not appear over a running game.
            get { return MainActivity.Current == null || !MainActivity.Current.Visible; }
        }
        public override string Title
        {
            get { return Context.Resources.GetString(2130968602); }
        }
        public override string Content
        {
            get { return GetMessage(); }
        }
        public override int Icon
        {
            get { return 2130837530; }
        }

        long GetDelay()
        {
            // 60 * 60 * 24 = 86400 seconds, one day; the L suffix keeps the arithmetic in long.
            var oneDay = 60L * 60L * 24L;
            return oneDay;
        }
        string GetMessage()
        {
            // MessageSelector picks one of three string resource ids; how it chooses is up to its
            // own logic.
            return new Salad.MessageSelector(Context)
                .Select(
                    2130968604,
                    2130968605,
                    2130968606
            );
        }
    }
}

namespace GinRummy
{
    /// <summary>
    /// The class body is empty because all behaviour comes from the generic base, bound here to
    /// this config and MainActivity; the filter makes it receive boot completion.
    /// </summary>
    [BroadcastReceiver]
    [IntentFilter(new[] { Intent.ActionBootCompleted })]
    public class GinRummyLocalReminderReceiver : Salad.LocalReminderReceiver<GinRummyLocalReminderReceiver, GinRummyLocalReminderConfig, MainActivity>
    {
    }
}
