/*
 * Show task that adds a close callback, which receives the stored Result when Close is called.
 */
using System;

namespace Salad.Advertising
{
    public class ShowAdTask : SaladTask
    {
        private Action<bool> _onClose;

        public ShowAdTask(Action<bool> onFinish, Action<bool> onClose)
            : base(onFinish)
        {
            _onClose = onClose;
        }

        public void Close()
        {
            // Called before Finish, this passes false, the default Result.
            _onClose?.Invoke(Result);
        }
    }
}
