/*
 * Provider selector that can be steered from outside. It records every provider it is asked about
 * in a static Providers list. When the static SelectedProviders list has any entry, it cycles only
 * through those that also belong to the caller's zone. Otherwise it delegates to a
 * BackendMediationProviderSelector, which can be replaced with a new mediation configuration.
 */
using System;
using System.Collections.Generic;
using Wombat.Mediation;

namespace Salad.Advertising
{
    public class DebugProviderSelector : IProviderSelector
    {
        /// <summary>
        /// Static, so it is shared by all instances and all zones; it only grows, and a provider
        /// already in it is not added again.
        /// </summary>
        public static List<AdProvider> Providers { get; private set; } = new List<AdProvider>();
        public static List<AdProvider> SelectedProviders { get; private set; } = new List<AdProvider>();

        public static bool IsProviderSelected
        {
            get
            {
                return SelectedProviders.Count > 0;
            }
        }

        /// <summary>
        /// Starts with a null configuration, so until UpdateMediationProviderSelector runs, the
        /// backend selector's 30-second wait and fallback rules apply.
        /// </summary>
        private BackendMediationProviderSelector _backendMediationProviderSelector = new BackendMediationProviderSelector(null);
        private CyclingProviderSelector _cyclingProviderSelector = new CyclingProviderSelector();

        public void UpdateMediationProviderSelector(AdMediationGroup nullableBackendMediationOrder)
        {
            _backendMediationProviderSelector = new BackendMediationProviderSelector(nullableBackendMediationOrder);
        }

        public AdProvider SelectNext(List<AdProvider> providers, AdProvider current)
        {
            foreach (AdProvider p in providers)
            {
                if (!Providers.Contains(p))
                {
                    Providers.Add(p);
                }
            }

            if (IsProviderSelected)
            {
                return _cyclingProviderSelector.SelectNext(GetSelectedProvidersForCurrentZone(providers), current);
            }
            else
            {
                return _backendMediationProviderSelector.SelectNext(providers, current);
            }
        }

        /// <summary>
        /// Keeps the order of SelectedProviders and drops providers outside this zone; an empty
        /// result makes the cycling selector return null.
        /// </summary>
        private List<AdProvider> GetSelectedProvidersForCurrentZone(List<AdProvider> zoneProviders)
        {
            List<AdProvider> providerList = new List<AdProvider>();

            foreach (AdProvider ap in SelectedProviders)
            {
                if (zoneProviders.Contains(ap))
                {
                    providerList.Add(ap);
                }
            }

            return providerList;
        }
    }
}
