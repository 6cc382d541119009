// Stand-in for Mono.Android's Android.App (activity, application, [Activity]) and MonoGame-Android's AndroidGameActivity and Game.Activity.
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

    public class Activity : Context
    {
        public View ContentView { get; private set; }

        public void SetContentView(View view) => ContentView = view;

        // The system's entries into the lifecycle (Android's hidden performCreate, ...).
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformPause() => OnPause();
        public void PerformStop() => OnStop();
        public void PerformDestroy() => OnDestroy();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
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
