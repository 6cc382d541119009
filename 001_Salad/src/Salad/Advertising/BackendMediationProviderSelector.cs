/*
 * Chooses the next ad provider to try, following an ordered provider list from the backend
 * mediation configuration. While no configuration has arrived, it returns null for the first 30
 * seconds after construction. After that, or when the configuration lists no providers, it hands
 * selection to a CyclingProviderSelector. Once a configuration exists, it walks the backend order
 * starting after the current provider and returns the first backend entry that matches a game
 * provider by lowercased ProviderId, wrapping to the start when needed.
 */
using System;
using System.Collections.Generic;
using Wombat;
using Wombat.Mediation;

namespace Salad.Advertising
{
    public class BackendMediationProviderSelector : IProviderSelector
    {
        private AdMediationGroup _backendMediationOrder;
        /// <summary>
        /// Grace period, measured from _creationTime, during which a missing configuration yields
        /// null instead of the fallback.
        /// </summary>
        private const float _maxTimeToWaitForBackendToLoadInSeconds = 30.0f;
        private CyclingProviderSelector _fallbackProvider = new CyclingProviderSelector();
        /// <summary>
        /// Captured when the field initializer runs, so the grace period starts at construction.
        /// </summary>
        private DateTime _creationTime = DateTime.Now;
        /// <summary>
        /// The first mediated selection ignores the caller's current provider, so it always starts
        /// from the top of the backend order.
        /// </summary>
        private bool _isFirstPollUsingThisAdProvider = true;

        public BackendMediationProviderSelector(AdMediationGroup nullableBackendMediationOrder)
        {
            _backendMediationOrder = nullableBackendMediationOrder;
        }

        public AdProvider SelectNext(List<AdProvider> providers, AdProvider current)
        {
            if (_backendMediationOrder == null)
            {
                // Example: 10 seconds after construction with no configuration, null is returned;
                // at 31 seconds the fallback cycling selector is used.
                if ((DateTime.Now - _creationTime).TotalSeconds < _maxTimeToWaitForBackendToLoadInSeconds)
                {
                    return null;
                }
            }

            if (_backendMediationOrder == null || _backendMediationOrder.GetAdProviderCount() == 0)
            {
                Log("BackendMediationProviderSelector: no mediation loaded, using fallback provider");
                AdProvider p = _fallbackProvider.SelectNext(providers, current);
                return p;
            }

            if (_isFirstPollUsingThisAdProvider)
            {
                // Resetting current to null makes the search begin at backend index 0.
                current = null;
                _isFirstPollUsingThisAdProvider = false;
            }

            AdProvider nextVideoAdProvider = GetNextBackendMediationAdProviderToUseBasedOnCurrentProvider(providers, current);
            if (nextVideoAdProvider != null)
            {
                Log("BackendMediationProviderSelector: using mediation provider: " + nextVideoAdProvider.GetType().Name);
                return nextVideoAdProvider;
            }
            else
            {
                Log("BackendMediationProviderSelector: no game ad provider matching mediation required providers, using fallback provider");
                // The fallback runs when no backend entry matches any game provider, so it cycles
                // through the game's own list.
                return _fallbackProvider.SelectNext(providers, current);
            }
        }

        private static void Log(string message)
        {
        }

        /// <summary>
        /// Starts one past the current provider's backend position and wraps to 0 if nothing
        /// matches further on. Example: backend order [A, B, C], game providers [a, c], current a:
        /// start at 1, B has no match, C matches, c is returned. Next call with current c: start at
        /// 3, nothing found, restart at 0, a is returned.
        /// </summary>
        private AdProvider GetNextBackendMediationAdProviderToUseBasedOnCurrentProvider(List<AdProvider> providers, AdProvider current)
        {
            AdProvider nextProviderToUse = null;
            int indexOfCurrentGameAdProviderInBackendProviders = 0;
            if (current != null)
            {
                // An unmatched current gives index 0, so the search begins at backend index 1.
                indexOfCurrentGameAdProviderInBackendProviders = GetIndexOfCurrentGameAdProviderInBackendProviders(current) + 1;
            }

            nextProviderToUse = GetNextAdProvider(providers, indexOfCurrentGameAdProviderInBackendProviders);
            if (nextProviderToUse == null)
            {
                nextProviderToUse = GetNextAdProvider(providers, 0);
            }

            return nextProviderToUse;
        }

        private AdProvider GetNextAdProvider(List<AdProvider> providers, int backendListStartSearchIndex)
        {
            for (int backendProviderIndex = backendListStartSearchIndex; backendProviderIndex < _backendMediationOrder.GetAdProviderCount(); ++backendProviderIndex)
            {
                AdProvider gameAdProvider = DoesBackendAdProviderExistInGameAdProviders(_backendMediationOrder.GetAdProvider(backendProviderIndex), providers);
                if (gameAdProvider != null)
                {
                    return gameAdProvider;
                }
            }

            return null;
        }

        private int GetIndexOfCurrentGameAdProviderInBackendProviders(AdProvider current)
        {
            if (current == null)
            {
                return 0;
            }

            int backendAdProviderCount = _backendMediationOrder.GetAdProviderCount();
            for (int backendProviderIndex = 0; backendProviderIndex < backendAdProviderCount; ++backendProviderIndex)
            {
                // Ids are compared lowercased, as in DoesBackendAdProviderExistInGameAdProviders.
                // Returns 0 when no entry matches.
                if (_backendMediationOrder.GetAdProvider(backendProviderIndex).AdMediationProviderMetaData.ProviderId.ToLower().CompareTo(current.BackendAdProviderInfo.ProviderId.ToLower()) == 0)
                {
                    return backendProviderIndex;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the first game provider whose ProviderId equals the backend entry's, ignoring
        /// case, or null when there is none.
        /// </summary>
        private static AdProvider DoesBackendAdProviderExistInGameAdProviders(AdMediationProvider backendAdProvider, List<AdProvider> gameAdProviders)
        {
            for (int gameProviderIndex = 0; gameProviderIndex < gameAdProviders.Count; gameProviderIndex++)
            {
                if (gameAdProviders[gameProviderIndex].BackendAdProviderInfo.ProviderId.ToLower().CompareTo(backendAdProvider.AdMediationProviderMetaData.ProviderId.ToLower()) == 0)
                {
                    return gameAdProviders[gameProviderIndex];
                }
            }
            return null;
        }
    }
}
