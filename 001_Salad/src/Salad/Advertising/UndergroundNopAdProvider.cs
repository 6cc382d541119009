/*
 * Video provider for one backend entry that shows nothing and reports both load and show as
 * successful at once.
 */
using Wombat;

namespace Salad.Advertising
{
    public class UndergroundNopAdProvider : AdProvider
    {
        public UndergroundNopAdProvider()
            : base(BackendVideoAdProvidersList.AndroidAmazonUnderground.Nop)
        {
        }

        public override void LoadAd(SaladTask loadVideoTask)
        {
            // Loading always succeeds at once, so this provider is always ready.
            loadVideoTask.Finish(true);
        }

        public override void ShowAd(ShowAdTask playVideoTask)
        {
            playVideoTask.Finish(true);
        }
    }
}
