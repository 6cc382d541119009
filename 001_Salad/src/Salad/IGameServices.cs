/*
 * Contract for a game service account with an observable sign-in state and a single cloud save
 * slot. Player data is an opaque byte array that is loaded, saved or cleared asynchronously.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Salad
{
    public enum GameServicesState
    {
        Working,
        SignedIn,
        SignedOut
    }

    public interface IGameServices
    {
        GameServicesState CurrentState { get; }
        string PlayerName { get; }

        void SignIn();

        void SignOut();

        void RevokeAccess();

        /// <summary>
        /// The caller interprets the returned bytes, and SaveAsync takes the same raw form.
        /// </summary>
        Task<byte[]> LoadAsync();

        Task SaveAsync(byte[] data);

        Task ClearAsync();
    }
}
