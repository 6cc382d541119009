/*
 * Named ad placement constant: zone EndRound with id 0.
 */
namespace GinRummy
{
    public class AdZones
    {
        public const string EndRoundName = "EndRound";
        public const int EndRound = 0;
    }
}
