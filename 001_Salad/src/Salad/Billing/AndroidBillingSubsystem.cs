/*
 * Carries out billing operations through an InAppBillingServiceConnection, finishing one
 * BillingTask at a time. Each operation stores its task in billingTask. Service and handler
 * callbacks, or OnResume for purchases, later complete it through ReportSuccess or ReportFailure,
 * which set the result flags and drop the reference so any later callback does nothing.
 * Initialization connects, attaches handlers and loads inventory into inventoryItems and the
 * registered products; Purchase only works for products found there. OnDestroy detaches all
 * handlers and disconnects.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Xamarin.InAppBilling;

namespace Salad.Billing
{
    public class AndroidBillingSubsystem : BillingSubsystem, ILifecycleListener
    {
        InAppBillingServiceConnection billingService;

        /// <summary>
        /// Attach and Detach check these flags, so repeated calls do not subscribe or unsubscribe
        /// the same handlers twice.
        /// </summary>
        bool serviceHandlersAttached;

        bool billingHandlersAttached;

        /// <summary>
        /// The single task awaiting completion; each operation replaces it, and reporting a result
        /// sets it to null.
        /// </summary>
        BillingTask billingTask;

        /// <summary>
        /// Filled by LoadInventory; a product without an entry here cannot be purchased.
        /// </summary>
        Dictionary<Product, Xamarin.InAppBilling.Product> inventoryItems = new Dictionary<Product, Xamarin.InAppBilling.Product>();

        public AndroidBillingSubsystem(InAppBillingServiceConnection billingService)
        {
            this.billingService = billingService;
            // Binding happens in the constructor, before Inititialize is called.
            FixExplicitIntentXamarinBug();
        }

        public override void Inititialize(BillingTask billingTask)
        {
            this.billingTask = billingTask;

            if (billingService != null)
            {
                // Already connected: the connected handler is run directly, since no OnConnected
                // event would follow.
                if (billingService.Connected)
                {
                    BillingService_OnConnected();
                }
                else
                {
                    // Handlers are attached before Connect so that the OnConnected event is
                    // received.
                    AttachServiceHandlers();

                    try
                    {
                        billingService.Connect();
                    }
                    catch (Exception e)
                    {
                        ReportFailure(e.Message);
                    }
                }
            }
            else
            {
                // With no service the task fails without a message.
                ReportFailure();
            }
        }

        public override void Purchase(BillingTask billingTask)
        {
            // Only a purchasable task becomes the stored task; otherwise the given task is failed
            // directly, because ReportFailure acts on the stored billingTask, which this path
            // leaves unchanged.
            if (CheckIfCanPurchase(billingTask))
            {
                this.billingTask = billingTask;
                // The result arrives later, through an error callback or through OnResume.
                this.billingService.BillingHandler.BuyProduct(inventoryItems[billingTask.product]);
            }
            else
            {
                billingTask.success = false;
                billingTask.done = true;
            }
        }

        public override void Consume(BillingTask billingTask)
        {
            this.billingTask = billingTask;
            var purchase = GetPurchase(billingTask.product);

            if (purchase != null && billingService != null && billingService.BillingHandler != null)
            {
                // Success is reported from BillingHandler_OnPurchaseConsumed.
                billingService.BillingHandler.ConsumePurchase(purchase);
            }
            else
            {
                ReportFailure();
            }
        }

        public override void CheckUnfulfiled(BillingTask billingTask)
        {
            this.billingTask = billingTask;
            // Takes the first owned purchase of any registered product; finding none is reported
            // as failure.
            var purchase = GetUnfulfilledPurchase();

            if (purchase == null)
            {
                ReportFailure();
            }
            else
            {
                var product = GetProduct(purchase.ProductId);
                // The purchase token becomes the task's transactionId, which PurchaseManager
                // records so the same purchase is not granted twice.
                ReportSuccess(product, purchase.PurchaseToken);
            }
        }

        public void OnResume()
        {
            // Only a pending purchase task is completed here; tasks in other phases are left to
            // their callbacks.
            if (billingTask != null && billingTask.phase == BillingPhase.Purchase)
            {
                var purchase = GetPurchase(billingTask.product);
                if (purchase != null)
                {
                    // Finding the product among owned purchases counts as a successful purchase.
                    ReportSuccess(billingTask.product, purchase.PurchaseToken);
                }
                else
                {
                    ReportFailure();
                }
            }
        }

        public void OnPause()
        {
        }

        public void OnDestroy()
        {
            if (billingService != null)
            {
                // Both detaches run before billingService is cleared, because each checks it for
                // null.
                DetachBillingHandlers();
                DetachServiceHandlers();

                try
                {
                    if (billingService.Connected)
                    {
                        billingService.Disconnect();
                    }
                }
                catch
                {
                }

                // After this, every operation fails or returns early on its null checks.
                billingService = null;
            }
        }

        private bool CheckIfCanPurchase(BillingTask billingTask)
        {
            // Requires the inventory to be loaded for this product and a billing handler to be
            // present.
            return billingTask != null
                && billingTask.product != null
                && inventoryItems != null
                && inventoryItems.ContainsKey(billingTask.product)
                && inventoryItems[billingTask.product] != null
                && billingService != null
                && billingService.BillingHandler != null;
        }

        void BillingService_OnInAppBillingError(InAppBillingErrorType error, string message)
        {
            ReportFailure(message);
        }

        void BillingService_OnDisconnected()
        {
            // Resets both flags, so a later Inititialize attaches the handlers again.
            DetachServiceHandlers();
            DetachBillingHandlers();
        }

        /// <summary>
        /// This is an async void handler, so exceptions from LoadInventory are caught here, where
        /// no caller could catch them; success is reported only after the inventory is loaded.
        /// </summary>
        async void BillingService_OnConnected()
        {
            AttachBillingHandlers();

            try
            {
                await LoadInventory();
                ReportSuccess();
            }
            catch (Exception e)
            {
                ReportFailure(e.Message);
            }
        }

        void BillingHandler_OnPurchaseFailedValidation(Purchase purchase)
        {
            ReportFailure("OnPurchaseFailedValidation");
        }

        /// <summary>
        /// A purchase task is completed in OnResume, not here.
        /// </summary>
        void BillingHandler_OnProductPurchased(string sku)
        {

        }

        void BillingHandler_OnPurchaseConsumedError(int responseCode, string token)
        {
            ReportFailure("OnPurchaseConsumedError " + responseCode);
        }

        void BillingHandler_OnPurchaseConsumed(string token)
        {
            // Completes the consume task with null product and transactionId; PurchaseManager then
            // checks for further unfulfilled purchases.
            ReportSuccess();
        }

        void BillingHandler_OnProductPurchasedError(int responseCode, string sku)
        {
            ReportFailure("OnProductPurchasedError " + responseCode);
        }

        void BillingHandler_OnInvalidOwnedItemsBundleReturned(Bundle ownedItems)
        {
            ReportFailure("OnInvalidOwnedItemsBundleReturned");
        }

        void BillingHandler_OnGetProductsError(int responseCode, Bundle ownedItems)
        {
            ReportFailure();
        }

        void BillingHandler_InAppBillingProcesingError(string message)
        {
            ReportFailure(message);
        }

        private async System.Threading.Tasks.Task LoadInventory()
        {
            // Without a handler the method returns, and the caller still reports success with an
            // empty inventory.
            if (billingService == null || billingService.BillingHandler == null)
            {
                return;
            }

            // Only ids registered through RegisterProduct are queried; returned items with other
            // ids are skipped below.
            var items = await billingService.BillingHandler.QueryInventoryAsync(GetProductIds(), ItemType.Product);
            if (items != null)
            {
                foreach (var item in items)
                {
                    if (ProductExists(item.ProductId))
                    {
                        var product = GetProduct(item.ProductId);
                        product.Name = item.Title;
                        product.Description = item.Description;
                        product.Price = item.Price;
                        product.Available = true;
                        // Store details are copied onto the shared Product, so its Name, Price and
                        // Available reflect the store after initialization.
                        inventoryItems[product] = item;
                    }
                }
            }
        }

        private Xamarin.InAppBilling.Purchase GetPurchase(Product product)
        {
            if (billingService == null || billingService.BillingHandler == null)
            {
                return null;
            }

            var productId = GetProductId(billingTask.product);
            var purchases = billingService.BillingHandler.GetPurchases(ItemType.Product);
            // Linear search; the first owned purchase with a matching product id is returned.
            foreach (var purchase in purchases)
            {
                if (purchase.ProductId == productId)
                {
                    return purchase;
                }
            }

            return null;
        }

        private Xamarin.InAppBilling.Purchase GetUnfulfilledPurchase()
        {
            if (billingService == null || billingService.BillingHandler == null)
            {
                return null;
            }

            var purchases = billingService.BillingHandler.GetPurchases(ItemType.Product);
            if (purchases != null)
            {
                foreach (var purchase in purchases)
                {
                    // Null entries and purchases of unregistered products are skipped.
                    if (purchase != null && ProductExists(purchase.ProductId))
                    {
                        return purchase;
                    }
                }
            }

            return null;
        }

        private void AttachServiceHandlers()
        {
            if (billingService != null && !serviceHandlersAttached)
            {
                billingService.OnConnected += BillingService_OnConnected;
                billingService.OnDisconnected += BillingService_OnDisconnected;
                billingService.OnInAppBillingError += BillingService_OnInAppBillingError;

                serviceHandlersAttached = true;
            }
        }

        private void AttachBillingHandlers()
        {
            if (!billingHandlersAttached && billingService != null && billingService.BillingHandler != null)
            {
                billingService.BillingHandler.InAppBillingProcesingError += BillingHandler_InAppBillingProcesingError;
                billingService.BillingHandler.OnProductPurchased += BillingHandler_OnProductPurchased;
                billingService.BillingHandler.OnGetProductsError += BillingHandler_OnGetProductsError;
                billingService.BillingHandler.OnInvalidOwnedItemsBundleReturned += BillingHandler_OnInvalidOwnedItemsBundleReturned;
                billingService.BillingHandler.OnProductPurchasedError += BillingHandler_OnProductPurchasedError;
                billingService.BillingHandler.OnPurchaseConsumed += BillingHandler_OnPurchaseConsumed;
                billingService.BillingHandler.OnPurchaseConsumedError += BillingHandler_OnPurchaseConsumedError;
                billingService.BillingHandler.OnPurchaseFailedValidation += BillingHandler_OnPurchaseFailedValidation;

                billingHandlersAttached = true;
            }
        }

        private void DetachServiceHandlers()
        {
            if (serviceHandlersAttached && billingService != null)
            {
                billingService.OnConnected -= BillingService_OnConnected;
                billingService.OnDisconnected -= BillingService_OnDisconnected;
                billingService.OnInAppBillingError -= BillingService_OnInAppBillingError;

                serviceHandlersAttached = false;
            }
        }

        private void DetachBillingHandlers()
        {
            if (billingHandlersAttached && billingService != null && billingService.BillingHandler != null)
            {
                billingService.BillingHandler.InAppBillingProcesingError -= BillingHandler_InAppBillingProcesingError;
                billingService.BillingHandler.OnProductPurchased -= BillingHandler_OnProductPurchased;
                billingService.BillingHandler.OnGetProductsError -= BillingHandler_OnGetProductsError;
                billingService.BillingHandler.OnInvalidOwnedItemsBundleReturned -= BillingHandler_OnInvalidOwnedItemsBundleReturned;
                billingService.BillingHandler.OnProductPurchasedError -= BillingHandler_OnProductPurchasedError;
                billingService.BillingHandler.OnPurchaseConsumed -= BillingHandler_OnPurchaseConsumed;
                billingService.BillingHandler.OnPurchaseConsumedError -= BillingHandler_OnPurchaseConsumedError;
                billingService.BillingHandler.OnPurchaseFailedValidation -= BillingHandler_OnPurchaseFailedValidation;

                billingHandlersAttached = false;
            }
        }

        /// <summary>
        /// When omitted, the defaults overwrite the task's product and transactionId with null; for
        /// example, a successful consume leaves product null.
        /// </summary>
        private void ReportSuccess(Product product = null, string transactionId = null)
        {
            if (billingTask != null)
            {
                billingTask.success = true;
                billingTask.done = true;
                billingTask.product = product;
                billingTask.transactionId = transactionId;
                // Dropping the task makes later callbacks for the same operation do nothing.
                billingTask = null;
            }
        }

        private void ReportFailure(string message = null)
        {
            if (billingTask != null)
            {
                billingTask.errorMessage = message;
                billingTask.success = false;
                billingTask.done = true;
                billingTask = null;
            }
        }

        /// <summary>
        /// Android 5.0 (Lollipop) and later reject implicit intents for binding a service, so the
        /// billing service is bound with an intent pinned to the com.android.vending package.
        /// </summary>
        private void FixExplicitIntentXamarinBug()
        {
            //
            // Fix for explicit http://forums.xamarin.com/discussion/25153/google-play-in-app-billing-and-explicit-intents-fix
            //
            var sdkVersion = BuildVersionCodes.Lollipop;
            try
            {
                // If the target SDK cannot be read, the value stays Lollipop and the binding still
                // happens.
                sdkVersion = Microsoft.Xna.Framework.Game.Activity.ApplicationContext.ApplicationInfo.TargetSdkVersion;
            }
            catch { }
            if (sdkVersion >= BuildVersionCodes.Lollipop && billingService != null)
            {
                var intent = new Android.Content.Intent("com.android.vending.billing.InAppBillingService.BIND");
                intent.SetPackage("com.android.vending");
                Microsoft.Xna.Framework.Game.Activity.ApplicationContext.BindService(intent, billingService, Android.Content.Bind.AutoCreate);
            }
        }
    }
}
