/*
 * Ad formats for the Salad advertising layer: video, interstitial or native.
 */
using System.Collections.Concurrent;

namespace Salad.Advertising
{
    public enum AdType
    {
        Video,
        Interstiatial,
        Native
    }
}
