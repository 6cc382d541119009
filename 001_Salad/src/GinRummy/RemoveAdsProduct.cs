/*
 * Tracks whether ads were removed, persisting the flag in default shared preferences under the SKU
 * key. The constructor publishes the instance as Current and reloads the stored flag. Consume
 * either records the purchase or, after ForceConsume, clears it; ShouldConsume reports whether
 * that reset is pending.
 */
using GinRummy;
using Android.Content;
using Android.Util;
using Android.Preferences;
using System.Collections.Concurrent;
using Salad.Billing;
using Salad;

namespace GinRummy
{
    public class RemoveAdsProduct : Salad.Billing.Product
    {
        public const string Sku = "remove_ads";

        public static RemoveAdsProduct Current { get; private set; }
        public bool Purchased { get; private set; }
        readonly Android.Content.Context _context;
        bool _forceConsume;

        public RemoveAdsProduct(Android.Content.Context context)
        {
            RemoveAdsProduct.Current = this;
            _context = context;
            Purchased = PreferenceManager.GetDefaultSharedPreferences(context).GetBoolean(Sku, false);
        }

        /// <summary>
        /// Without a pending reset, consuming keeps the purchase: analytics is told and Purchased
        /// becomes true. Commit writes synchronously, so the flag is stored before the method
        /// returns.
        /// </summary>
        public override void Consume()
        {
            if (_forceConsume)
            {
                _forceConsume = false;
                Purchased = false;
                PreferenceManager.GetDefaultSharedPreferences(_context).Edit().PutBoolean(Sku, false).Commit();
            }
            else
            {
                SaladAnalytics.Instance.IAP.OnIAPConsumed(Sku);
                Purchased = true;
                PreferenceManager.GetDefaultSharedPreferences(_context).Edit().PutBoolean(Sku, true).Commit();
            }
        }

        public override bool ShouldConsume()
        {
            return _forceConsume;
        }

        /// <summary>
        /// The flag is set before the purchase manager is re-initialised, so ShouldConsume already
        /// returns true during that pass.
        /// </summary>
        public void ForceConsume()
        {
            _forceConsume = true;
            PurchaseManager.Instance.Initialize();
        }
    }
}
