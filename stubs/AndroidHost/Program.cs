// Stand-in for Android itself: starts the app's process and delivers to it what the system would (default: launch).
using System;
using System.Linq;
using System.Reflection;
using Android.App;

var app = Assembly.Load("GinRummy");
Application.Start(app);

switch (args.Length > 0 ? args[0] : "launch")
{
    case "launch":
        // The launcher starts the activity marked MainLauncher. On DesktopGL game.Run() blocks in
        // OnCreate until the window closes; then the activity goes away.
        var type = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        var activity = (Activity)Activator.CreateInstance(type);
        activity.PerformCreate(null);
        activity.PerformPause();
        activity.PerformStop();
        activity.PerformDestroy();
        break;
}
