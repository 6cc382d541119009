// Stand-in for Mono.Android's Android.App (activity, application, service, alert dialog, [Activity], [Service], [IntentFilter]) and MonoGame-Android's AndroidGameActivity and Game.Activity.
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public bool HardwareAccelerated { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;

        public string[] Actions { get; }
    }

    public enum Result { Canceled = 0, Ok = -1 }

    public class Application : Context
    {
        public static Context Context { get; private set; }

        // What Android does when it starts the app's process: install the package of the app
        // assembly (its manifest and resources are copied beside it) and make the app's context.
        public static void Start(Assembly app)
        {
            Package = new PackageManager();
            AppResources = new Resources(app);
            Context = new Application();
        }
    }

    public abstract class Service : Context { }

    public class Activity : Context
    {
        public View ContentView { get; private set; }
        // The intent that started the activity.
        public Intent Intent { get; set; }

        public void SetContentView(View view) => ContentView = view;

        // The system's entries into the lifecycle (Android's hidden performCreate, ...).
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformResume() => OnResume();
        public void PerformPause() => OnPause();
        public void PerformStop() => OnStop();
        public void PerformDestroy() => OnDestroy();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
    }

    // Play services are always available here, so no dialog is ever shown.
    public class AlertDialog
    {
        public class Builder
        {
            public Builder(Context context) { }

            public Builder SetCancelable(bool cancelable) => this;
            public Builder SetTitle(string title) => this;
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => this;
            public Builder SetView(View view) => this;
            public AlertDialog Show() => new AlertDialog();
        }
    }
}

namespace Microsoft.Xna.Framework
{
    public class AndroidGameActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            GameActivity.Current = this;
        }
    }

    public static class GameActivity
    {
        internal static AndroidGameActivity Current;

        extension(Game)
        {
            public static AndroidGameActivity Activity => Current;
        }
    }
}
