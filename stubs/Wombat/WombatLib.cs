// Stand-in for the maker's SDK (WombatLib): push token and click reports go to the log, store links through StartActivity.
using Android.App;
using Android.Content;
using Android.Util;

namespace Wombat
{
    public static class WombatLib
    {
        public static string GetLogTagPushNotifications() => "WombatPush";

        public static void LogPlatform(string message) => Log.Info("Wombat", message);

        public static void OnRegisterPushToken_AndroidService(Context context, string token) => Log.Info(GetLogTagPushNotifications(), "Push token registered: " + token);

        public static void OnPushClickAction_AndroidService(Activity activity, string clickActionKey) => Log.Info(GetLogTagPushNotifications(), "Push click reported: " + clickActionKey);

        public static void DetectAndLaunchStoreUsingFullMarketURL(string url) =>
            Application.Context.StartActivity(new Intent(Intent.ActionView).SetData(Android.Net.Uri.Parse(url)).AddFlags(ActivityFlags.NewTask));
    }
}
