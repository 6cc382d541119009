// Stand-in for Mono.Android's small namespaces (Android.Resource, OS, Runtime, Util with Log printing a line, Net) and those the code names only in using lines.
using System;

namespace Android
{
    // The framework's own ids (android.R).
    public class Resource
    {
        public class Attribute
        {
            public const int StateFocused = 16842908;
            public const int StateEnabled = 16842910;
            public const int StatePressed = 16842919;
        }
    }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public enum JniHandleOwnership { DoNotTransfer = 0 }

    public static class ResourceIdManager
    {
        // Android renumbers the ids of library resources into the app's; this app has no libraries.
        public static void UpdateIdValues() { }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Pt = 3 }

    // Logcat's brief format: level/tag: message.
    public static class Log
    {
        public static void Verbose(string tag, string msg) => Console.WriteLine("V/" + tag + ": " + msg);
        public static void Info(string tag, string msg) => Console.WriteLine("I/" + tag + ": " + msg);
        public static void Error(string tag, string msg) => Console.WriteLine("E/" + tag + ": " + msg);
    }

    public class DisplayMetrics
    {
        // Nothing is drawn at a device density: one pixel per dp.
        public float Density { get; } = 1;
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;

        Uri(string text) => this.text = text;

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }
}

namespace Android.Hardware
{
    public abstract class SensorManager { }
}

namespace Android.Preferences
{
    public static class PreferenceManager { }
}

namespace Android.Gms.Common.Apis
{
    public abstract class GoogleApiClient { }
}
