/*
 * Swaps in a ProviderSelector built from each newly received backend mediation group.
 */
using Salad;
using Salad.Advertising;
using Wombat.Mediation;

namespace Salad.Advertising
{
    partial class BannerAdController
    {
        public void OnNewAdMediationConfigRecieved(AdMediationGroup backendMediationOrder)
        {
            ProviderSelector = new BackendMediationProviderSelector(backendMediationOrder);
        }
    }
}
