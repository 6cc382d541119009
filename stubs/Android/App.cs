// Stand-in for Mono.Android's Android.App (activity, application, service, alert dialog, [Activity], [Service], [IntentFilter]) and MonoGame-Android's AndroidGameActivity and Game.Activity.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Microsoft.Xna.Framework.Input;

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

        public void SetContentView(View view)
        {
            ContentView = view;
            view.SetShown(true, false);
        }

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

        // MonoGame-Android deactivates the game when its activity pauses and activates it when it
        // resumes (Game.OnDeactivated, OnActivated). DesktopGL takes both from its window's focus,
        // so they reach the game as the window's focus events, on the game's thread.
        protected override void OnPause()
        {
            base.OnPause();
            WindowFocus.Push(WindowFocus.Lost);
        }

        protected override void OnResume()
        {
            base.OnResume();
            WindowFocus.Push(WindowFocus.Gained);
        }
    }

    // The SDL library that DesktopGL runs on.
    static class WindowFocus
    {
        public const byte Gained = 12, Lost = 13;

        // An SDL_WindowEvent in the 56 bytes of an SDL_Event.
        [StructLayout(LayoutKind.Sequential, Size = 56)]
        struct WindowEvent
        {
            public uint Type, Timestamp, WindowId;
            public byte Event;
        }

        [DllImport("libSDL2-2.0.so.0")]
        static extern uint SDL_GetWindowID(nint window);

        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_PushEvent(ref WindowEvent e);

        public static void Push(byte focus)
        {
            var e = new WindowEvent { Type = 0x200, WindowId = SDL_GetWindowID(Mouse.WindowHandle), Event = focus };
            SDL_PushEvent(ref e);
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
