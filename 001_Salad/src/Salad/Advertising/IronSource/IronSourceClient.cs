/*
 * Adapts the static IronSource wrapper to the game's provider model for rewarded videos and
 * interstitials. Each provider created through the client is added to _providers. The Java
 * listener broadcasts every SDK event to all providers of the matching kind, which finish their
 * pending load or play tasks. Initialization waits for the first OnResume, where the listener is
 * set before the SDK is started with the activity and app id.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Java.Interop;
using Wombat;
using Com.Garvarix.Wrappers;

namespace Salad.Advertising.IronSource
{
    public class IronSourceClient : ILifecycleListener
    {
        /// <summary>
        /// Lets the listener push load and play outcomes into either provider type through one
        /// list.
        /// </summary>
        private interface IIronSourceAdProvider
        {
            void OnLoaded(bool success);
            void OnFinished(bool success);
        }

        private class IronSourceListener : Java.Lang.Object, IIronSourceListener
        {
            private IronSourceClient _client;

            public IronSourceListener(IronSourceClient client)
            {
                _client = client;
            }

            public void InterstitialClosed()
            {
                Log(this, "InterstitialClosed");
                foreach (var provider in _client._providers)
                {
                    if (provider is IronSourceInterstitialAdProvider)
                    {
                        // A closed interstitial counts as success for every interstitial provider;
                        // only providers with a pending play task are affected.
                        provider.OnFinished(true);
                    }
                }
            }

            public void InterstitialLoaded()
            {
                Log(this, "InterstitialLoaded");
                foreach (var provider in _client._providers)
                {
                    if (provider is IronSourceInterstitialAdProvider)
                    {
                        // The wrapper's interstitial load takes no placement, so one loaded event
                        // finishes the pending load task of every interstitial provider.
                        provider.OnLoaded(true);
                    }
                }
            }

            public void InterstitialLoadFailed()
            {
                Log(this, "InterstitialLoadFailed");
                foreach (var provider in _client._providers)
                {
                    if (provider is IronSourceInterstitialAdProvider)
                    {
                        provider.OnLoaded(false);
                    }
                }
            }

            public void RewardedVideoAvailable()
            {
                Log(this, "RewardedVideoAvailable");
                foreach (var provider in _client._providers)
                {
                    if (provider is IronSourceRewardedVideoAdProvider)
                    {
                        provider.OnLoaded(true);
                    }
                }
            }

            public void RewardedVideoClosed()
            {
                Log(this, "RewardedVideoClosed");
                foreach (var provider in _client._providers)
                {
                    if (provider is IronSourceRewardedVideoAdProvider)
                    {
                        // Closing reports false and finishing reports true; whichever arrives
                        // first settles the task, because OnFinished clears _playTask. Example:
                        // Finished then Closed gives a result of true, while Closed alone gives
                        // false.
                        provider.OnFinished(false);
                    }
                }
            }

            public void RewardedVideoFinished()
            {
                Log(this, "RewardedVideoFinished");
                foreach (var provider in _client._providers)
                {
                    if (provider is IronSourceRewardedVideoAdProvider)
                    {
                        provider.OnFinished(true);
                    }
                }
            }

            public void RewardedVideoUnavailable()
            {
                Log(this, "RewardedVideoUnavailable");
                foreach (var provider in _client._providers)
                {
                    if (provider is IronSourceRewardedVideoAdProvider)
                    {
                        provider.OnLoaded(false);
                    }
                }
            }
        }

        private readonly Activity _activity;
        private readonly string _appId;
        private bool _initialized;
        /// <summary>
        /// Filled only by the Create methods; the listener reads it on every SDK event.
        /// </summary>
        private List<IIronSourceAdProvider> _providers = new List<IIronSourceAdProvider>();

        private class IronSourceRewardedVideoAdProvider : AdProvider, IIronSourceAdProvider
        {
            private readonly string _placement;
            /// <summary>
            /// Updated only by the availability callbacks; LoadAd reports this cached value instead
            /// of starting a load.
            /// </summary>
            private bool _videoAvailable;
            private SaladTask _playTask;

            public IronSourceRewardedVideoAdProvider(string placement)
                : base(BackendVideoAdProvidersList.AndroidGoogle.IronSource)
            {
                _placement = placement;
            }

            public override string ToString()
            {
                return "IronSource " + _placement;
            }

            public override void LoadAd(SaladTask loadVideoTask)
            {
                Log(this, "LoadAd", $"{_placement} {_videoAvailable}");
                // Finishes at once: false until the SDK has reported a rewarded video available,
                // true afterwards until it reports one unavailable.
                loadVideoTask.Finish(_videoAvailable);
            }

            public override void ShowAd(ShowAdTask playVideoTask)
            {
                Log(this, "ShowAd", _placement);
                // The task is stored before the SDK call, so a close or finish callback can find
                // it.
                _playTask = playVideoTask;
                IronSourceWrapper.ShowRewardedVideo(_placement);
            }

            public void OnFinished(bool success)
            {
                _playTask?.Finish(success);
                _playTask = null;
            }

            public void OnLoaded(bool success)
            {
                _videoAvailable = success;
            }
        }

        private class IronSourceInterstitialAdProvider : AdProvider, IIronSourceAdProvider
        {
            private string _placement;
            private SaladTask _loadTask;
            private SaladTask _playTask;

            public IronSourceInterstitialAdProvider(string placement)
                : base(BackendInterstitialAdProvidersList.AndroidGooglePlay.IronSource)
            {
                _placement = placement;
            }

            public override string ToString()
            {
                return "IronSource " + _placement;
            }

            public override void LoadAd(SaladTask loadVideoTask)
            {
                Log(this, "LoadAd", _placement);
                // A later LoadAd replaces an unfinished load task, which then never completes
                // through this provider.
                _loadTask = loadVideoTask;
                IronSourceWrapper.LoadInterstitial();
            }

            public override void ShowAd(ShowAdTask playVideoTask)
            {
                Log(this, "ShowAd", _placement);
                _playTask = playVideoTask;
                IronSourceWrapper.ShowInterstitial(_placement);
            }

            public void OnFinished(bool success)
            {
                _playTask?.Finish(success);
                _playTask = null;
            }

            public void OnLoaded(bool success)
            {
                _loadTask?.Finish(success);
                _loadTask = null;
            }
        }

        public IronSourceClient(Activity activity, string appId)
        {
            _activity = activity;
            _appId = appId;
        }

        public AdProvider CreateVideoAdProvider(string placement)
        {
            var provider = new IronSourceRewardedVideoAdProvider(placement);
            _providers.Add(provider);
            return provider;
        }

        public AdProvider CreateInterstitialAdProvider(string placement)
        {
            var provider = new IronSourceInterstitialAdProvider(placement);
            _providers.Add(provider);
            return provider;
        }

        public void OnResume()
        {
            // The wrapper hears about the resume before initialization, and initialization runs
            // only on the first resume.
            IronSourceWrapper.OnResume(_activity);
            if (!_initialized)
            {
                Initialize();
            }
        }

        public void OnPause()
        {
            IronSourceWrapper.OnPause(_activity);
        }

        public void OnDestroy()
        {
            // Only the listener is detached; the initialized flag stays set.
            IronSourceWrapper.RemoveListener();
        }

        private void Initialize()
        {
            Log(this, "Initialize");
            // The flag is set first, so a later OnResume never starts a second initialization.
            _initialized = true;
            // The listener is attached before Init so that events raised during SDK startup reach
            // the providers.
            IronSourceWrapper.SetListener(new IronSourceListener(this));
            IronSourceWrapper.Init(_activity, _appId);
        }

        private static void Log(object sender, string method, string data = "")
        {
            WombatAuxLogger.Log("IronSource", sender.GetType().Name + "." + method + " " + data);
        }
    }
}
