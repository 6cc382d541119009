/*
 * Lazily created singleton that owns the interstitial ad zones, keyed by integer id. Every zone
 * takes its provider selector from the controller's public ProviderSelector field. At most one
 * interstitial show is tracked at a time: while it is pending, availability reports false and zone
 * updates pause. Update polls for the show task to finish, then runs its close callback, clears it
 * and raises OnInterstitialEnd. A new mediation configuration replaces the selector and
 * invalidates every zone.
 */
using Salad.Advertising.AppLovin;
using Salad.Advertising.IronSource;
using Storm.ExtensionMethods;
using System;
using System.Collections.Generic;
using Wombat;
using Wombat.Mediation;

namespace Salad.Advertising
{
    public class InterstitialAdController
    {
        public class InterstitialAdZone : AdZone
        {
            public bool InterstitialAvailable
            {
                get
                {
                    return AdAvailable;
                }
            }

            public override IProviderSelector ProviderSelector
            {
                get
                {
                    // Reads the selector at each access, so replacing the controller's
                    // ProviderSelector affects all zones at once.
                    return InterstitialAdController.Instance.ProviderSelector;
                }
            }

            public void InvalidateAndReloadInterstitials()
            {
                Invalidate();
            }

            public void ShowInterstitial(ShowAdTask showInterstitialTask)
            {
                Show(showInterstitialTask);
            }
        }

        private static InterstitialAdController _instance;
        public static InterstitialAdController Instance
        {
            get
            {
                // Created on first access; there is no locking, so this depends on first access
                // coming from a single thread.
                return _instance ?? (_instance = new InterstitialAdController());
            }
        }

        public IProviderSelector ProviderSelector;
        public event EventHandler OnInterstitialStart;
        public event EventHandler OnInterstitialEnd;
        private Dictionary<int, InterstitialAdZone> _interstitialAdZones = new Dictionary<int, InterstitialAdZone>();
        private ShowAdTask _showInterstitialTask;
        public bool ShowingInterstitialAd
        {
            get
            {
                return _showInterstitialTask != null;
            }
        }

        public Dictionary<int, InterstitialAdZone> DebugInterstitialAdZones()
        {
            return null;
        }

        public void RegisterInterstitialAdProvider(int interstitialAdZoneId, AdProvider provider)
        {
            if (!_interstitialAdZones.ContainsKey(interstitialAdZoneId))
            {
                // A zone is created on first registration of its id, and later providers for that
                // id are added to the same zone.
                _interstitialAdZones[interstitialAdZoneId] = new InterstitialAdZone();
            }

            _interstitialAdZones[interstitialAdZoneId].RegisterProvider(provider);
        }

        public void OnNewAdMediationConfigRecieved(AdMediationGroup backendMediationOrder)
        {
            // A BackendMediationProviderSelector is installed even for a null configuration, in
            // which case its wait-then-fallback rules apply.
            ProviderSelector = new BackendMediationProviderSelector(backendMediationOrder);
            ReloadZones();
        }

        public void ReloadZones()
        {
            foreach (var zone in _interstitialAdZones.Values)
            {
                zone.InvalidateAndReloadInterstitials();
            }
        }

        /// <summary>
        /// While a show is pending, zones are not updated, so no loading happens during an ad. The
        /// clean-up waits for this Update poll, so OnInterstitialEnd and the close callback always
        /// run on the Update caller's thread.
        /// </summary>
        public void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (_showInterstitialTask != null)
            {
                if (_showInterstitialTask.Finished)
                {
                    Logger.Log(this, "finished with " + _showInterstitialTask.Result.ToString());
                    // Close passes the finished Result to the onClose callback; the onFinish
                    // callback already ran inside Finish.
                    _showInterstitialTask.Close();
                    _showInterstitialTask = null;
                    OnInterstitialEnd?.Invoke(this, EventArgs.Empty);
                }
            }
            else
            {
                foreach (var zone in _interstitialAdZones.Values)
                {
                    zone.Update(gameTime);
                }
            }
        }

        public bool IsInterstitialAvailable(int interstitialAdZoneId)
        {
            // An unknown zone id or a show already pending reports no interstitial.
            if (_showInterstitialTask != null || !_interstitialAdZones.ContainsKey(interstitialAdZoneId))
            {
                return false;
            }

            return _interstitialAdZones[interstitialAdZoneId].InterstitialAvailable;
        }

        public void ShowInterstitial(int interstitialAdZoneId, Action<bool> onFinish = null, Action<bool> onClose = null)
        {
            if (IsInterstitialAvailable(interstitialAdZoneId))
            {
                // The start event fires before the task is created and handed to the zone; an
                // unavailable zone raises no event and invokes no callbacks.
                OnInterstitialStart?.Invoke(this, EventArgs.Empty);

                _showInterstitialTask = new ShowAdTask(onFinish, onClose);
                _interstitialAdZones[interstitialAdZoneId].ShowInterstitial(_showInterstitialTask);
            }
        }
    }
}
