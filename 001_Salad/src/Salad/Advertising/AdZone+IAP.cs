/*
 * Loads and shows ads for one zone by stepping through its registered providers, driven by a
 * per-frame Update. Update polls the running LoadAdTask. A provider that loaded stays current
 * until Show hands it the ad. A provider that failed is remembered as the previous provider, and
 * ProviderFailDelay seconds pass before LoadNext picks another. Invalidate drops the loaded
 * provider, or, while a load is running, flags its result to be thrown away.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
namespace Salad.Advertising
{
    public abstract partial class AdZone
    {
        public bool AdAvailable
        {
            // True only between a finished successful load and the Show that uses it.
            get { return _loadTask == null && _currentProvider != null; }
        }

        public AdProvider DebugAccesCurrentAdProvider()
        {
            return null;
        }

        public void RegisterProvider(AdProvider provider)
        {
            _providers.Add(provider);
        }

        /// <summary>
        /// Clearing the previous provider makes the next pick start afresh; during a load the
        /// provider is kept until the task finishes and Update discards it.
        /// </summary>
        public void Invalidate()
        {
            Logger.Log(this, "invalidate");

            _previousProvider = null;

            if (_loadTask != null)
            {
                _reload = true;
            }
            else
            {
                _currentProvider = null;
                // With no current provider and no delay, the next Update starts a load at once.
                _delay = TimeSpan.Zero;
            }
        }

        public bool IsCurrentProviderDependantOnConnection()
        {
            return _currentProvider != null && _currentProvider.ProviderNeedsConnectionForShowing();
        }

        public void Update(GameTime gameTime)
        {
            if (_loadTask != null)
            {
                _loadTask.Update(gameTime);

                if (_loadTask.Finished)
                {
                    Logger.Log(this, "finished with: " + _loadTask.Result.ToString());

                    // Set by Invalidate while this load was running; the result is ignored either
                    // way, and the next Update reloads without delay.
                    if (_reload)
                    {
                        Logger.Log(this, "reloading");
                        _reload = false;
                        _currentProvider = null;
                    }
                    else
                    {
                        if (_loadTask.Result)
                        {
                            Logger.Log(this, "ready");
                            _previousProvider = null;
                        }
                        else
                        {
                            Logger.Log(this, "delay for " + ProviderFailDelay);
                            _previousProvider = _currentProvider;
                            _currentProvider = null;
                            // With ProviderFailDelay at 5, about five seconds of ElapsedGameTime
                            // pass before LoadNext runs again.
                            _delay = TimeSpan.FromSeconds(ProviderFailDelay);
                        }
                    }

                    _loadTask = null;
                }
            }
            else
            {
                if (_delay > TimeSpan.Zero)
                {
                    _delay -= gameTime.ElapsedGameTime;
                }
                else
                {
                    if (_currentProvider == null)
                    {
                        LoadNext();
                    }
                }
            }
        }

        public void Show(ShowAdTask showTask)
        {
            if (AdAvailable)
            {
                Logger.Log(this, "show " + _currentProvider.ToString());
                _currentProvider.ShowAd(showTask);
                // Clearing it makes AdAvailable false, so the next Update loads a fresh ad.
                _currentProvider = null;
            }
        }

        private void LoadNext()
        {
            if (IsNextProviderByOrderOfTheSameVendor() && !DebugProviderSelector.IsProviderSelected)
            {
                _currentProvider = GetNextAdProvierByOrder();
            }
            else
            {
                _currentProvider = ProviderSelector.SelectNext(_providers, _previousProvider);
            }

            // A null from the selector starts nothing; Update calls LoadNext again on the
            // following frame.
            if (_currentProvider != null)
            {
                Logger.Log(this, "loading " + _currentProvider.ToString());
                _loadTask = new LoadAdTask();
                _currentProvider.LoadAd(_loadTask);
            }
        }

        /// <summary>
        /// Pomaga przejść na wyższy priorytet provider'a w jednym przejściu w przypadku serwera zwracającego brak wypełnienia jako wszyskie providery (bez mediacji).
        /// </summary>
        private bool IsNextProviderByOrderOfTheSameVendor()
        {
            if (_previousProvider == null)
            {
                return false;
            }

            // Example: if provider 1 failed and provider 2 has the same backend ProviderId,
            // provider 2 is loaded directly without asking the selector.
            var prev = _previousProvider.BackendAdProviderInfo.ProviderId;
            var nxt = GetNextAdProvierByOrder().BackendAdProviderInfo.ProviderId;

            return prev == nxt;
        }

        private AdProvider GetNextAdProvierByOrder()
        {
            // A previous provider at the last index wraps to 0; one not in the list gives IndexOf
            // -1, so also index 0.
            int index = _providers.IndexOf(_previousProvider) + 1;

            if (index == _providers.Count)
            {
                index = 0;
            }

            return _providers[index];
        }

    }
}
