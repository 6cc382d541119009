// Stand-in for Android itself: starts the app's process and delivers to it what the system would (default: launch).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Android.App;
using Android.Content;
using Firebase.Iid;
using Firebase.Messaging;

var app = Assembly.Load("GinRummy");
Application.Start(app);
var context = Application.Context;
// key=value arguments: the extras of the launch intent, or the data of a push message.
var pairs = args.Skip(1).Select(a => a.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);

switch (args.Length > 0 ? args[0] : "launch")
{
    case "launch":
        // The launcher starts the activity marked MainLauncher (a notification tap starts it with
        // extras). On DesktopGL game.Run() blocks in OnCreate until the window closes, which pauses
        // the activity; then the activity goes away.
        var type = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        var activity = (Activity)Activator.CreateInstance(type);
        activity.Intent = new Intent(context, type);
        foreach (var (key, value) in pairs)
            activity.Intent.PutExtra(key, value);
        Leaving.Pauses(activity);
        activity.PerformCreate(null);
        activity.PerformStop();
        activity.PerformDestroy();
        break;
    case "boot":
        foreach (var receiver in Handlers<BroadcastReceiverAttribute>(Intent.ActionBootCompleted))
            ((BroadcastReceiver)Activator.CreateInstance(receiver)).OnReceive(context, new Intent(Intent.ActionBootCompleted));
        // Time passes: the alarms set so far come due (those they set in turn stay pending).
        var alarms = (AlarmManager)context.GetSystemService(Context.AlarmService);
        foreach (var alarm in alarms.Pending.ToList())
        {
            alarms.Pending.Remove(alarm);
            alarm.Operation.Send();
        }
        break;
    case "push":
        ((FirebaseMessagingService)Activator.CreateInstance(Handlers<ServiceAttribute>("com.google.firebase.MESSAGING_EVENT").Single())).OnMessageReceived(new RemoteMessage(pairs));
        break;
    case "token":
        ((FirebaseInstanceIdService)Activator.CreateInstance(Handlers<ServiceAttribute>("com.google.firebase.INSTANCE_ID_EVENT").Single())).OnTokenRefresh();
        break;
}

// The app's handlers of the given kind whose intent filter names the action, as its manifest registers them.
IEnumerable<Type> Handlers<TKind>(string action) where TKind : Attribute =>
    app.GetTypes().Where(t => t.IsDefined(typeof(TKind)) && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)));

// Closing the window is the user leaving the app: Android pauses the activity at once,
// while the game still runs. SDL hands each event it queues to this watch, on the game's thread.
static class Leaving
{
    delegate int EventWatch(nint userdata, nint sdlEvent);

    [DllImport("libSDL2-2.0.so.0")]
    static extern void SDL_AddEventWatch(EventWatch watch, nint userdata);

    static EventWatch watch;

    public static void Pauses(Activity activity)
    {
        watch = (_, e) =>
        {
            // SDL_QUIT, or SDL_WINDOWEVENT_CLOSE.
            int type = Marshal.ReadInt32(e);
            if (activity != null && (type == 0x100 || type == 0x200 && Marshal.ReadByte(e, 12) == 14))
            {
                var leaving = activity;
                activity = null;
                leaving.PerformPause();
            }
            return 0;
        };
        SDL_AddEventWatch(watch, 0);
    }
}
