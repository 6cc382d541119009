// Stand-in for the Firebase and Google Play services bindings: messaging and instance-id services, the device's token, Play services availability.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Firebase.Messaging
{
    public class RemoteMessage
    {
        // Firebase builds it from the data pairs of the message it received.
        public RemoteMessage(IDictionary<string, string> data) => Data = data;

        public IDictionary<string, string> Data { get; }
    }

    public abstract class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        // The token Firebase issued this install.
        public string Token { get; } = Guid.NewGuid().ToString("N");
    }

    public abstract class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh() { }
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    // Play services are present and up to date.
    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;

        public bool IsUserResolvableError(int errorCode) => false;

        public bool ShowErrorDialogFragment(Activity activity, int errorCode, int requestCode) => false;

        public string GetErrorString(int errorCode) => errorCode.ToString();
    }
}
