/*
 * Target store platforms, and the ad formats a provider can serve, including banners.
 */
using System.Collections.Concurrent;

namespace Salad.Advertising
{
    public enum Platform
    {
        UWP,
        AndroidGooglePlay,
        AndroidAmazonUnderground
    }

    public enum ProviderType
    {
        Video,
        Interstitial,
        Banner,
        Native
    }
}
