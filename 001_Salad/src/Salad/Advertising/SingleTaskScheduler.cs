/*
 * Holds at most one delayed action and runs it once when enough game time has passed in Update.
 * Scheduling again replaces both the action and the delay.
 */
using Microsoft.Xna.Framework;
using System;

namespace Salad.Advertising
{
    public class SingleTaskScheduler
    {
        private float _timeUntilTriggerInSeconds;
        private Action _task;

        public void ScheduleSingleShotTask(Action task, float waitTimeInSeconds)
        {
            _timeUntilTriggerInSeconds = waitTimeInSeconds;
            _task = task;
        }

        public void Update(GameTime gameTime)
        {
            // Example: with a 2-second wait and 1/60-second frames, the action runs on about the
            // 120th Update.
            _timeUntilTriggerInSeconds -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (_timeUntilTriggerInSeconds <= 0.0f && _task != null)
            {
                _task?.Invoke();
                // The countdown keeps going below zero, but a cleared task stops further runs.
                _task = null;
            }
        }
    }
}
