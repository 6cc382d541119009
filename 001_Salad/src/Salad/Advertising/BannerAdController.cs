using Salad.Base;
using Salad.GameMediation;
using System;
using System.Collections.Generic;
using Wombat.Mediation;

namespace Salad.Advertising
{
    public partial class BannerAdController
    {
        /// <summary>
        /// Lazily created singleton.
        /// </summary>
        private static BannerAdController instance;
        public IProviderSelector ProviderSelector;
        private List<BannerAdProvider> bannerAdProviders = new List<BannerAdProvider>();
        private List<AdProvider> _mediationProviders = new List<AdProvider>();

        public JalviNoComponent Component; //referencja na JalviNoComponent 

        DateTime lastUpdate; //czas ostatniego wywołania funkcji BannerAdController.Instance.Update()
        private static TimeSpan UpdateDelay { get { return TimeSpan.FromSeconds(1); } } //delay pobrany ze specyfikacji
        public bool DisableBanners { get; set; }

        private AdProvider _currentMediationProvider;

        public static BannerAdController Instance
        {
            get
            {
                return instance ?? (instance = new BannerAdController());
            }
        }

        private BannerAdController()
        { }

        public void RegisterProvider(BannerAdProvider bannerAdProvider)
        {
            this.bannerAdProviders.Add(bannerAdProvider);
        }

        public void RegisterMediationProvider(AdProvider adProvider)
        {
            _mediationProviders.Add(adProvider);
        }


        /// <summary>
        /// Usuwa reklamy banerowe.
        /// </summary>
        public void RemoveBanners()
        {
            foreach (var provider in bannerAdProviders)
            {
                provider.RemoveBanner();
            }

            // Removing banners restarts the one-second wait, so they are not refreshed right away.
            lastUpdate = DateTime.Now;
        }
        /// <summary>
        /// Zwraca listę wszytkich BannerAdProvider'ów.
        /// </summary>
        /// <returns></returns>
        public List<BannerAdProvider> GetBannerAdProviders()
        {
            return bannerAdProviders;
        }

        public AdProvider GetNextMediationProvider(bool hasPreviousAdShowSucceeded)
        {          
            if (hasPreviousAdShowSucceeded) 
            {
                // After a successful show the selector starts over with no previous provider.
                // After a failure it receives the current one so it can move on.
                _currentMediationProvider = null;
            }

            // ProviderSelector must be set before this call. OnNewAdMediationConfigRecieved
            // assigns it.
            _currentMediationProvider = ProviderSelector.SelectNext(_mediationProviders, _currentMediationProvider);
 
            return _currentMediationProvider;
        }

        /// <summary>
        /// Funkcja sprawdza, czy reklama powinna zostać wyświetlona i pokazuje ją poprzez funkcję Update, która znajduje się w BannerAdProvider.
        /// Ta funkcja jest wywoływana co klatkę w funckji Draw, ale jest ograniczona przez zmienną lastUpdate oraz znacznik DisableBanners.
        /// </summary>
        public void Update()
        {
            if (Component == null) return;

            if (DisableBanners) return;
            // lastUpdate starts at DateTime.MinValue, so the first call always passes.
            if (DateTime.Now - lastUpdate < UpdateDelay) return; //jeśli zbyt mała różnica od ostaniego wywołania, wychodzimy

            // Stamped before the providers update, so the interval is measured between starts.
            lastUpdate = DateTime.Now;

            foreach (var provider in bannerAdProviders)
            {
                if (provider.ShouldUpdate(Component))
                {
                    provider.UpdateBanner(Component);
                }
            }
        }
    }
}
