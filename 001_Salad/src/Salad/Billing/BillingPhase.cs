/*
 * Stages of the billing flow with fixed numeric values.
 */
using GinRummy;
using Android.Content;
using Android.Util;
using Android.Preferences;
using System.Collections.Concurrent;
using Salad.Billing;
using Salad;

namespace Salad.Billing
{
    public enum BillingPhase
    {
        /// <summary>
        /// The explicit values 0 to 3 keep each phase's number stable if members are reordered.
        /// </summary>
        Initialize         = 0,
        CheckUnfulfiled    = 1,
        Purchase           = 2,
        Consume            = 3
    }
}
