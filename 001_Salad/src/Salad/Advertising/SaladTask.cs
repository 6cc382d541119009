/*
 * Completion handle for ad loads and shows that records a single boolean result and runs an
 * optional callback. Only the first Finish call has any effect, under a lock.
 */
using System;

namespace Salad.Advertising
{
    public class SaladTask
    {
        private Action<bool> _onFinish;
        private object finishLock = new object();

        public bool Result { get; private set; }
        public bool Finished { get; private set; }

        public SaladTask(Action<bool> onFinish = null)
        {
            _onFinish = onFinish;
        }

        public void Finish(bool result)
        {
            lock (finishLock)
            {
                if (!Finished)
                {
                    // The callback runs before Result and Finished are set, so code inside it
                    // still sees Finished as false.
                    _onFinish?.Invoke(result);
                    Result = result;
                    Finished = true;
                }
            }
        }
    }
}
