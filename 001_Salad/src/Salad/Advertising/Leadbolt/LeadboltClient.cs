/*
 * Adapts the Leadbolt AppTracker SDK to the game's providers, with "inapp" locations for
 * interstitials and "reward" locations for videos. Providers store pending load tasks by location
 * and the single show task on the client, and the module listener finishes them from SDK callbacks
 * under a lock on the client. Lifecycle hooks handle one case: a new intent followed by a resume
 * abandons a pending show, destroying the module and failing the task.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using AppTrackerXamarin;
using Wombat;
using Android.Runtime;

namespace Salad.Advertising.Leadbolt
{
    public class LeadboltClient : IFullLifecycleListener
    {
        private Context _context;
        private SaladTask _showTask;
        /// <summary>
        /// Keyed by location; completed entries are set to null, not removed.
        /// </summary>
        private readonly Dictionary<string, SaladTask> _loadTasks = new Dictionary<string, SaladTask>();
        /// <summary>
        /// Set by OnNewIntent and consumed by the next OnResume.
        /// </summary>
        private bool _resetAd;

        private class LeadboltModuleListener : Java.Lang.Object, IAppModuleListener
        {
            private readonly LeadboltClient _client;

            public LeadboltModuleListener(LeadboltClient client)
            {
                _client = client;
            }

            public void OnModuleCached(string location)
            {
                Log("OnModuleCached " + location);
                // A cached module completes the pending load for its location successfully.
                OnLoadFinished(location, true);
            }

            public void OnModuleClicked(string location)
            {
                Log("OnModuleClicked " + location);
            }

            public void OnModuleClosed(string location, bool reward)
            {
                Log($"OnModuleClosed {location} {reward}");
                lock (_client)
                {
                    // The reward flag becomes the show result, so a closed interstitial without a
                    // reward reports false.
                    _client._showTask?.Finish(reward);
                    _client._showTask = null;
                }
            }

            public void OnModuleFailed(string location, string error, bool isCache)
            {
                Log($"OnModuleFailed {location} {error} {isCache}");
                lock (_client)
                {
                    // Only caching failures fail a load; failures while showing leave the show
                    // task pending.
                    if (isCache)
                    {
                        OnLoadFinished(location, false);
                    }
                }
            }

            public void OnModuleLoaded(string location)
            {
                Log("OnModuleLoaded " + location);
            }

            private void OnLoadFinished(string location, bool success)
            {
                lock (_client)
                {
                    if (_client._loadTasks.ContainsKey(location))
                    {
                        _client._loadTasks[location]?.Finish(success);
                        _client._loadTasks[location] = null;
                    }
                }
            }

            private void Log(string message)
            {
                WombatAuxLogger.Log("Leadbolt", message);
            }
        }

        public LeadboltClient(Context context, string appId)
        {
            // The application context is kept, so the client holds no reference to a single
            // activity.
            _context = context.ApplicationContext;
            // The listener is registered before the session starts, so early SDK callbacks are
            // delivered.
            AppTracker.SetModuleListener(new LeadboltModuleListener(this));
            AppTracker.StartSession(_context, appId, false);
        }

        public AdProvider CreateInterstitialAdProvider()
        {
            return new LeadboltInterstitialAdProvider(this);
        }

        public AdProvider CreateVideoAdProvider()
        {
            return new LeadboltVideoAdProvider(this);
        }

        public void OnStart()
        {
        }

        public void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public void OnStop()
        {
        }

        public void OnNewIntent(Intent intent)
        {
            _resetAd = true;
        }

        public void OnResume()
        {
            if (_resetAd)
            {
                _resetAd = false;
                // Only a pending show is cancelled: the module is destroyed and the task fails
                // with false, letting the controller release its show state.
                if (_showTask != null)
                {
                    AppTracker.DestroyModule();
                    _showTask.Finish(false);
                    _showTask = null;
                }
            }
        }

        public void OnPause()
        {
        }

        public void OnDestroy()
        {
        }

        private class LeadboltInterstitialAdProvider : LeadboltAdProvider
        {

            public LeadboltInterstitialAdProvider(LeadboltClient client)
                : base(client, "inapp", BackendInterstitialAdProvidersList.AndroidGooglePlay.Leadbolt)
            {
            }
        }

        private class LeadboltVideoAdProvider : LeadboltAdProvider
        {
            public LeadboltVideoAdProvider(LeadboltClient client)
                : base(client, "reward", BackendVideoAdProvidersList.AndroidGoogle.Leadbolt)
            {
            }
        }

        private class LeadboltAdProvider : AdProvider
        {
            private readonly LeadboltClient _client;
            private readonly string _location;

            public LeadboltAdProvider(LeadboltClient client, string location, BackendAdProvider backendAdProvider)
                : base(backendAdProvider)
            {
                _client = client;
                _location = location;
            }

            public override void LoadAd(SaladTask loadAdTask)
            {
                // An ad already cached completes the load at once without touching _loadTasks.
                if (AppTracker.IsAdReady(_location))
                {
                    loadAdTask.Finish(true);
                    return;
                }

                lock (_client)
                {
                    // Inside the lock, a cache callback that fires during this call waits until
                    // the task has been stored under its location.
                    AppTracker.LoadModuleToCache(_client._context, _location);
                    _client._loadTasks[_location] = loadAdTask;
                }
            }

            public override void ShowAd(ShowAdTask showAdTask)
            {
                if (AppTracker.IsAdReady(_location))
                {
                    lock (_client)
                    {
                        _client._showTask = showAdTask;
                        AppTracker.LoadModule(_client._context, _location);
                    }
                }
                else
                {
                    // A show is only tried for a location that is already ready; otherwise it
                    // fails at once.
                    showAdTask.Finish(false);
                }
            }
        }
    }
}
