// Stand-in for the maker's SDK (WombatLib): push token and click reports go to the log, store links through StartActivity, popup settings.
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Util;

namespace Wombat
{
    public static class WombatLib
    {
        // Popup checks run; the popup library has no ad inventory to answer them with.
        public static bool LoadPopupAds => true;

        public static string GetLanguageCode() => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

        public static string GetLogTagPushNotifications() => "WombatPush";

        public static void LogPlatform(string message) => Log.Info("Wombat", message);

        public static void OnRegisterPushToken_AndroidService(Context context, string token) => Log.Info(GetLogTagPushNotifications(), "Push token registered: " + token);

        public static void OnPushClickAction_AndroidService(Activity activity, string clickActionKey) => Log.Info(GetLogTagPushNotifications(), "Push click reported: " + clickActionKey);

        public static void DetectAndLaunchStoreUsingFullMarketURL(string url) =>
            Application.Context.StartActivity(new Intent(Intent.ActionView).SetData(Android.Net.Uri.Parse(url)).AddFlags(ActivityFlags.NewTask));
    }
}
