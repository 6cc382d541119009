/*
 * Callbacks that mirror the Android activity lifecycle. IFullLifecycleListener adds start, stop,
 * activity results and new intents to the basic resume, pause and destroy set.
 */
using Android.App;
using Android.Runtime;

namespace Salad
{
    public interface ILifecycleListener
    {
        void OnResume();
        void OnPause();
        void OnDestroy();
    }
    public interface IFullLifecycleListener : ILifecycleListener
    {
        void OnStart();
        /// <summary>
        /// resultCode uses Android's Result enum; GeneratedEnum marks it as mapped from the Java
        /// int.
        /// </summary>
        void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data);
        void OnStop();
        void OnNewIntent(Android.Content.Intent intent);
    }
}
