/*
 * Lazily created singleton that manages rewarded video zones, keyed by integer id, with the same
 * show lifecycle as the interstitial controller. All zones share the controller's
 * ProviderSelector. One play task is tracked at a time, pausing zone updates until Update sees it
 * finish, closes it and raises OnVideoEnd. Availability has one extra rule: when a zone's current
 * provider depends on a connection, network availability is reported instead of the zone's load
 * state.
 */
using Storm.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Wombat;
using Wombat.Mediation;

namespace Salad.Advertising
{
    public class VideoAdController
    {

        public class VideoAdZone : AdZone
        {
            public bool VideoAvailable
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
                    // Read at each access, so replacing ProviderSelector retargets every zone
                    // immediately.
                    return VideoAdController.Instance.ProviderSelector;
                }
            }

            public void InvalidateAndReloadVideos()
            {
                Invalidate();
            }

            public void PlayVideo(ShowAdTask playVideoTask)
            {
                Show(playVideoTask);
            }
        }

        private static VideoAdController _instance;
        public static VideoAdController Instance
        {
            get
            {
                return _instance ?? (_instance = new VideoAdController());
            }
        }

        public IProviderSelector ProviderSelector { get; set; }
        public event EventHandler OnVideoStart;
        public event EventHandler OnVideoEnd;
        private Dictionary<int, VideoAdZone> _videoAdZones = new Dictionary<int, VideoAdZone>();
        private ShowAdTask _playVideoTask;
        public bool ShowingVideoAd
        {
            get
            {
                return _playVideoTask != null;
            }
        }

        public Dictionary<int, VideoAdZone> DebugVideoAdZones()
        {
            return null;
        }

        public void RegisterVideoAdProvider(int videoAdZoneId, AdProvider provider)
        {
            if (!_videoAdZones.ContainsKey(videoAdZoneId))
            {
                _videoAdZones[videoAdZoneId] = new VideoAdZone();
            }

            _videoAdZones[videoAdZoneId].RegisterProvider(provider);
        }

        public void OnNewAdMediationConfigRecieved(AdMediationGroup backendMediationOrder)
        {
            ProviderSelector = new BackendMediationProviderSelector(backendMediationOrder);
            ReloadZones();
        }

        public void ReloadZones()
        {
            foreach (var zone in _videoAdZones.Values)
            {
                zone.InvalidateAndReloadVideos();
            }
        }

        /// <summary>
        /// No zone update runs while a video is playing, so loading pauses during playback.
        /// </summary>
        public void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (_playVideoTask != null)
            {
                if (_playVideoTask.Finished)
                {
                    Logger.Log(this, "finished with " + _playVideoTask.Result.ToString());
                    // Runs onClose with the finished Result before the task reference is dropped
                    // and the end event fires.
                    _playVideoTask.Close();
                    _playVideoTask = null;
                    OnVideoEnd?.Invoke(this, EventArgs.Empty);
                }
            }
            else
            {
                foreach (var zone in _videoAdZones.Values)
                {
                    zone.Update(gameTime);
                }
            }
        }

        public bool IsVideoAvailable(int videoAdZoneId)
        {
            if (_playVideoTask != null || !_videoAdZones.ContainsKey(videoAdZoneId))
            {
                return false;
            }

            // For connection-dependent providers, only network availability is checked; the zone's
            // load state is skipped.
            if (_videoAdZones[videoAdZoneId].IsCurrentProviderDependantOnConnection())
            {
                return NetworkInterface.GetIsNetworkAvailable();
            }

            return _videoAdZones[videoAdZoneId].VideoAvailable;
        }

        public void PlayVideo(int videoAdZoneId, Action<bool> onFinish = null, Action<bool> onClose = null)
        {
            if (IsVideoAvailable(videoAdZoneId))
            {
                // The start event fires only when a video is available, before the play task is
                // created and handed to the zone.
                OnVideoStart?.Invoke(this, EventArgs.Empty);

                _playVideoTask = new ShowAdTask(onFinish, onClose);
                _videoAdZones[videoAdZoneId].PlayVideo(_playVideoTask);
            }
        }
    }
}
