using System;
using System.Collections.Generic;

namespace Salad.Advertising
{
    /// <summary>
    /// Zasadniczo klasa AdZone służy połączyniu AdProvidera i jego Selektora.
    /// Oraz obsługuje stan AdProvidera.
    /// </summary>
    public abstract partial class AdZone
    {
        /// <summary>
        /// Seconds to wait after a failed load before choosing another provider.
        /// </summary>
        private const float ProviderFailDelay = 5f;

        private LoadAdTask _loadTask;
        private bool _reload;
        private AdProvider _previousProvider;
        private AdProvider _currentProvider;
        private TimeSpan _delay;
        /// <summary>
        /// Registration order is the order GetNextAdProvierByOrder walks.
        /// </summary>
        private List<AdProvider> _providers = new List<AdProvider>();

        public abstract IProviderSelector ProviderSelector { get; }
    }
}
