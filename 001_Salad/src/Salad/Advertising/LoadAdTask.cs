/*
 * Load task that fails itself after 60 seconds of game time, counted down by Update calls.
 */
using Microsoft.Xna.Framework;
using System;

namespace Salad.Advertising
{
    public class LoadAdTask : SaladTask
    {
        private TimeSpan _timeToLive = TimeSpan.FromSeconds(60);

        public LoadAdTask()
            : base(null)
        {
        }

        public void Update(GameTime gameTime)
        {
            // Only game time passed to Update counts, so the timeout does not advance while Update
            // isn't called.
            _timeToLive -= gameTime.ElapsedGameTime;
            if (_timeToLive < TimeSpan.Zero)
            {
                // Finish only takes effect once, so later Updates after expiry change nothing.
                Finish(false);
            }
        }
    }
}
