// Stand-in for Mono.Android's Android.Content: context, intent, broadcast receiver, package manager (from the app's manifest) and resources (through the app's R class).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views.InputMethods;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        // A process runs one app, so all its contexts share its package (Application.Start).
        internal static PackageManager Package;
        internal static Resources AppResources;
        static readonly InputMethodManager inputMethods = new InputMethodManager();
        static readonly Android.App.NotificationManager notifications = new Android.App.NotificationManager();
        static readonly Android.App.AlarmManager alarms = new Android.App.AlarmManager();

        public const string AlarmService = "alarm";
        public const string NotificationService = "notification";

        public string PackageName => Package.Info.PackageName;
        public PackageManager PackageManager => Package;
        public Resources Resources => AppResources;

        public Java.Lang.Object GetSystemService(string name) => name switch
        {
            "input_method" => inputMethods,
            NotificationService => notifications,
            AlarmService => alarms,
            _ => null
        };

        /// <summary>
        /// Only prints the intent, where Android would start the activity it names.
        /// </summary>
        public void StartActivity(Intent intent) => Console.WriteLine("StartActivity " + intent);
    }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute { }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class DialogClickEventArgs : EventArgs { }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";

        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent(string action) => Action = action;

        // An explicit intent: to the app's own activity, service or receiver class.
        public Intent(Context packageContext, Type type) => Component = type;

        public string Action { get; }
        public Type Component { get; }
        public Android.Net.Uri Data { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public string GetStringExtra(string name) => extras.GetValueOrDefault(name);

        // As Android prints an intent: the parts that are set.
        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (Data != null) parts.Add("dat=" + Data);
            if (Flags != 0) parts.Add("flg=0x" + ((int)Flags).ToString("x"));
            if (Component != null) parts.Add("cmp=" + Component.FullName);
            if (extras.Count > 0) parts.Add("extras={" + string.Join(", ", extras.Select(e => e.Key + "=" + e.Value)) + "}");
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { SingleInstance = 3 }

    public enum ScreenOrientation { Sensor = 4 }

    [Flags]
    public enum ConfigChanges { Keyboard = 0x10, KeyboardHidden = 0x20, Orientation = 0x80, ScreenSize = 0x400 }

    public class PackageInfo
    {
        public string PackageName { get; internal set; }
        public int VersionCode { get; internal set; }
        public string VersionName { get; internal set; }
    }

    // The one installed package: the app's, read from its Properties/AndroidManifest.xml.
    public class PackageManager
    {
        internal readonly PackageInfo Info;

        internal PackageManager()
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")).Root;
            Info = new PackageInfo
            {
                PackageName = (string)manifest.Attribute("package"),
                VersionCode = (int)manifest.Attribute(android + "versionCode"),
                VersionName = (string)manifest.Attribute(android + "versionName")
            };
        }

        /// <summary>
        /// Both arguments are ignored, so any name gives the app's package, where Android throws
        /// NameNotFoundException for a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags) => Info;
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        // The app's R class: a nested class per kind (String, Drawable), a constant per resource.
        readonly Type r;

        internal Resources(Assembly app) => r = app.GetType(app.GetName().Name + ".Resource");

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>
        /// The file is read again on each call, and an unknown id throws InvalidOperationException
        /// from First, where Android throws Resources.NotFoundException.
        /// </summary>
        public string GetString(int id) =>
            XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "values", "strings.xml")).Root
                .Elements("string").First(e => (string)e.Attribute("name") == Name("String", id)).Value;

        public Drawable GetDrawable(int id) =>
            new BitmapDrawable(Path.Combine(AppContext.BaseDirectory, "Resources", "drawable", Name("Drawable", id) + ".png"));

        string Name(string kind, int id) => r.GetNestedType(kind).GetFields().First(f => (int)f.GetRawConstantValue() == id).Name;
    }

    public class ColorStateList
    {
        /// <summary>
        /// The states and colours are discarded.
        /// </summary>
        public ColorStateList(int[][] states, int[] colors) { }
    }
}
