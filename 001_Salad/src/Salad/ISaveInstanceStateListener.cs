/*
 * Lets a component add its own entries to the activity's saved-state bundle.
 */
using System.Collections.Concurrent;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Salad
{
    public interface ISaveInstanceStateListener
    {
        void OnSaveInstanceState(Bundle outState);
    }
}
