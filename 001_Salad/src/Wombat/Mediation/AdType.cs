/*
 * Ad formats for mediation, numbered from zero with banner first.
 */
using System.Collections.Concurrent;

namespace Wombat.Mediation
{
    public enum AdType
    {
        BannerAd = 0,
        VideoAd,
        InterstitialAd,
        NativeAd
    }
}
