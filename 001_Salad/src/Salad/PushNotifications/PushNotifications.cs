/*
 * Handles Firebase push messaging for the game. Incoming data messages become local notifications
 * whose intent targets the activity and carries the payload pairs as extras. Refreshed instance-ID
 * tokens are handed to Wombat for registration. When the activity starts,
 * PushNotificationController first checks Google Play services. Only if they are available does it
 * inspect the launch intent for promo extras, report a push click and possibly open a store link.
 * Failures while reading the intent or building a notification are logged through SaladEventLogger
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Firebase.Iid;
using AndroidUri = Android.Net.Uri;
using AndroidApplication = Android.App.Application;
using Action = System.Action;
using AndroidUIJob = global::Android.Runtime.JniHandleOwnership;
using Android.Gms.Common;
using Android.Widget;
using Microsoft.Xna.Framework;

namespace Salad.PushNotifications
{
    /// <summary>
    /// Concrete receiver for GinRummy.MainActivity; the icon and the channel name come from the
    /// app's resources, and the name is localized through GetString.
    /// </summary>
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class SaladFirebaseMessageReciever : SaladFirebaseMessagingReceiverBase<GinRummy.MainActivity>
    {
        public SaladFirebaseMessageReciever()
        {
        }

        protected override int Icon => 2130837530;
        protected override string ChannelName => Resources.GetString(2130968602);
    }

    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class SaladFirebaseIIDService : FirebaseInstanceIdService
    {
        // The token can be null if none has been generated yet; SendRegistrationToServer skips a
        // null token.
        public override void OnTokenRefresh()
        {
            Wombat.WombatLib.LogPlatform("Push lib version: " + PushNotificationController.GetPushLibVersion());
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            Log.Info(Wombat.WombatLib.GetLogTagPushNotifications(), "OnTokenRefresh: " + refreshedToken);
            SendRegistrationToServer(refreshedToken);
            Log.Info(Wombat.WombatLib.GetLogTagPushNotifications(), "OnTokenRefresh done");
        }

        void SendRegistrationToServer(string token)
        {
            if (token == null)
            {
                return;
            }

            Wombat.WombatLib.OnRegisterPushToken_AndroidService(this, token);
        }
    }
    
    public class PushNotificationController
    {
        /// <summary>
        /// Request code passed to ShowErrorDialogFragment, so the result of the resolution dialog
        /// comes back to OnActivityResult with this value.
        /// </summary>
        public const int ACTIVITY_REQUEST_GOOGLE_PLAY_SERVICES = 275;

        /// <summary>
        /// Reported in the token-refresh log line.
        /// </summary>
        public static int GetPushLibVersion()
        {
            return 1;
        }

        /// <summary>
        /// Only the intent inspection sits inside the try/catch; the Play services check runs first
        /// and can show dialogs on Game.Activity.
        /// </summary>
        public static void Initialize(Activity activity, Intent intent)
        {
            bool playServicesAvailable = IsPlayServicesAvailbleYet();

            try
            {
                if (playServicesAvailable)
                {
                    CheckIfGameWasStartedByPushNotification(intent);
                }
            }
            catch (Exception ex)
            {
                SaladEventLogger.LogAsync("PushNotificationController", "PushNotificationController::Initialize failed: " + ex.ToString() + " ## ", true);
            }
        }

        public static void CheckIfGameWasStartedByPushNotification(Intent intent)
        {
            LogPushClickAndOpenStoreIfNeeded(intent);
        }

        /// <summary>
        /// Reads string extras of the launch intent. For example, rsgPromoEnbl = "TRUE" with
        /// rsgPromoId = "x" reports a click for x; because "TRUE" lowercases to "true", it then
        /// opens rsgClickAction if that is non-empty. With rsgPromoEnbl = "false", only the click
        /// is reported. An empty or absent rsgPromoEnbl does nothing.
        /// </summary>
        static void LogPushClickAndOpenStoreIfNeeded(Intent intent)
        {
            if (intent == null)
            {
                Android.Util.Log.Verbose(Wombat.WombatLib.GetLogTagPushNotifications(), "LogPushClickAndOpenStoreIfNeeded: null intent");
                return;
            }

            var promoEnabled = GetStringSafeFromIntent(intent, "rsgPromoEnbl");
            if (promoEnabled != null && promoEnabled.Length > 0)
            {
                Android.Util.Log.Verbose(Wombat.WombatLib.GetLogTagPushNotifications(), $"Cross promo?: {promoEnabled}");

                // A missing promo id is logged as an error, but the store step below still runs.
                var clickActionKey = GetStringSafeFromIntent(intent, "rsgPromoId");
                if (clickActionKey != null && clickActionKey.Length > 0)
                {
                    Wombat.WombatLib.OnPushClickAction_AndroidService(Game.Activity, clickActionKey);
                }
                else
                {
                    SaladEventLogger.LogAsync("PushNotificationController", "OnDataRecievedFromPushNotification: bad reEngegamentId", true);
                }

                if (promoEnabled != null && promoEnabled.ToLower().CompareTo("true") == 0)
                {
                    Android.Util.Log.Verbose(Wombat.WombatLib.GetLogTagPushNotifications(), "Opening store");
                    var storeLink = GetStringSafeFromIntent(intent, "rsgClickAction");
                    if (storeLink != null && storeLink.Length > 0)
                    {
                        Wombat.WombatLib.DetectAndLaunchStoreUsingFullMarketURL(storeLink);
                    }
                }
            }
        }

        /// <summary>
        /// An absent extra comes back as an empty string, never null, so callers can test Length.
        /// </summary>
        static string GetStringSafeFromIntent(Intent intent, string key)
        {
            string result = intent.GetStringExtra(key);

            if (result == null)
            {
                result = "";
            }

            return result;
        }

        #region Google play helpers
        /// <summary>
        /// Returns true only when two separate availability queries both report Success. If the
        /// error is user-resolvable and its dialog is shown, the method returns false, so the
        /// caller skips intent handling.
        /// </summary>
        static bool IsPlayServicesAvailbleYet()
        {
            var googleApiAvailability = GoogleApiAvailability.Instance;
            var status = googleApiAvailability.IsGooglePlayServicesAvailable(AndroidApplication.Context);
            switch (status)
            {
                case ConnectionResult.Success:
                {
                    break;
                }
                default:
                {
                    if (googleApiAvailability.IsUserResolvableError(status))
                    {
                        if (googleApiAvailability.ShowErrorDialogFragment(Game.Activity, status, ACTIVITY_REQUEST_GOOGLE_PLAY_SERVICES))
                        {
                            return false;
                        }
                    }

                    var alert = new AlertDialog.Builder(Game.Activity);
                    alert.SetCancelable(false);
                    alert.SetTitle("Google play services not supported, game may not work as expected: " + googleApiAvailability.GetErrorString(status));
                    alert.SetPositiveButton("OK", (dialog, whichButton) =>
                    {
                    });

                    return false;
                }
            }

            // Availability is queried again; if it is no longer Success, a non-cancelable alert
            // with an empty vertical layout is shown and false is returned.
            if (GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(AndroidApplication.Context) != ConnectionResult.Success)
            {
                var alert = new AlertDialog.Builder(Game.Activity);
                alert.SetCancelable(false);
                alert.SetTitle("Google play games not supported, game may not work as expected!");
                alert.SetPositiveButton("OK", (dialog, whichButton) =>
                {
                });
                var wv = new LinearLayout(Game.Activity);
                wv.Orientation = Orientation.Vertical;
                alert.SetView(wv);
                alert.Show();
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion
    }

    /// <summary>
    /// Base Firebase messaging service: subclasses supply the icon and the channel name, and
    /// TActivity is the activity type the notification intent is created for.
    /// </summary>
    public abstract class SaladFirebaseMessagingReceiverBase<TActivity> : Firebase.Messaging.FirebaseMessagingService where TActivity : Activity
    {
        public const string ChannelId = @"rsg-notifications";
        string Tag { get { return Wombat.WombatLib.GetLogTagPushNotifications(); } }

        /// <summary>
        /// Icon
        /// </summary>
        protected abstract int Icon { get; }
        /// <summary>
        /// Notification's channel name, needs to be localized.
        /// </summary>
        protected abstract string ChannelName { get; }

        /// <summary>
        /// Any exception from SendNotification is discarded here, so the service call returns
        /// normally.
        /// </summary>
        public override void OnMessageReceived(Firebase.Messaging.RemoteMessage message)
        {
            Log.Verbose(Tag, "RSGFirebaseMessageReciever::OnMessageReceived");
            try
            {
                SendNotification(message.Data);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a channel and an intent for TActivity, copies and logs every payload pair as an
        /// intent extra, then sets the icon, title and body and posts the notification.
        /// </summary>
        void SendNotification(IDictionary<string, string> data)
        {
            Log.Verbose(Tag, "RSGFirebaseMessageReciever::SendNotification start");
            try
            {
                var helper = new NotificationHelper(this)
                    .CreateChannel(ChannelName)
                    .CreateIntent(typeof(TActivity));

                foreach (string key in data.Keys)
                {
                    Log.Verbose(Tag, "SendNotification: Data: " + key + " -> " + data[key]);
                    helper.PutIntentExtra(key, data[key]);
                }
                Log.Verbose(Tag, "RSGFirebaseMessageReciever::SendNotification 1");

                // rsgTitle and rsgBody are required: the indexer throws KeyNotFoundException if
                // either is absent, control jumps to the catch below, and Notify is never reached.
                var title = data["rsgTitle"];
                var message = data["rsgBody"];

                helper
                    .SetIcon(Icon)
                    .SetTitle(title)
                    .SetContent(message)
                    .Notify();

                Log.Verbose(Tag, "RSGFirebaseMessageReciever::SendNotification 2");
            }
            catch (Exception ex)
            {
                SaladEventLogger.LogBlocking("RSGFirebaseMessageReciever", "Expcetion in RSGFirebaseMessageReciever::SendNotification: " + ex.ToString() + " #### ", true);
            }
        }
    }
}
