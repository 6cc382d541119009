/*
 * Runs billing as a chain of BillingTask phases, one task at a time, polled from Update.
 * Initialize and Purchase start a task only while none is pending. Once the subsystem marks a task
 * done, Update picks the next phase. The chain ends when initialization fails or no unfulfilled
 * purchase is found. Consume grants the product and records its transaction id in app settings, so
 * the same transaction is not granted twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wombat;

namespace Salad.Billing
{
    public class PurchaseManager 
    {
        private static PurchaseManager instance;

        public BillingSubsystem BillingSubsystem { get; private set; } 

        public bool Initialized { get; private set; }

        public bool Ready
        {
            get
            {
                // Stays false for the whole chain, not only for its first task.
                return billingTask == null;
            }
        }

        int logMessageNo;

        BillingTask billingTask;

        public static PurchaseManager Instance
        {
            get
            {
                return instance ?? (instance = new PurchaseManager());
            }
        }

        private PurchaseManager()
        { }

        private int GetBillingLibVersion()
        {
            return 1;
        }

        public void RegisterBillingSubsystem(BillingSubsystem billingSubsystem)
        {
            BillingSubsystem = billingSubsystem;
        }


        public void Initialize()
        {
            if (billingTask == null)
            {
                billingTask = new BillingTask();
                billingTask.phase = BillingPhase.Initialize;
                Log();
                // RegisterBillingSubsystem must have been called first, since BillingSubsystem is
                // used without a null check.
                BillingSubsystem.Inititialize(billingTask);

                WombatLib.LogPlatform("Billing lib init, version: " + GetBillingLibVersion());
            }
        }

        public void Purchase(Product product)
        {
            // A call made while a task is pending is dropped, not queued.
            if (billingTask == null)
            {
                billingTask = new BillingTask();
                billingTask.phase = BillingPhase.Purchase;
                billingTask.product = product;
                Log();
                BillingSubsystem.Purchase(billingTask);
            }
        }

        /// <summary>
        /// Call every frame. Example: a successful purchase leads to Consume, then the Consume
        /// phase, then CheckUnfulfiled. If that finds the same purchase again, its transaction id
        /// is already recorded, so only the store consume repeats. This continues until
        /// CheckUnfulfiled fails and billingTask becomes null.
        /// </summary>
        public void Update()
        {
            if (billingTask != null && billingTask.done)
            {
                Log();

                if (billingTask.phase == BillingPhase.Initialize)
                {
                    if (billingTask.success)
                    {
                        Initialized = true;
                        CheckUnfulfiled();
                    }
                    else
                    {
                        billingTask = null;
                    }
                }
                else if (billingTask.phase == BillingPhase.Purchase)
                {
                    if (billingTask.success)
                    {
                        Consume();
                    }
                    else
                    {
                        // A failed purchase still checks for unfulfilled purchases, so one the
                        // store owns anyway still gets granted.
                        CheckUnfulfiled();
                    }
                }
                else if (billingTask.phase == BillingPhase.Consume)
                {
                    CheckUnfulfiled();
                }
                else if (billingTask.phase == BillingPhase.CheckUnfulfiled)
                {
                    if (billingTask.success)
                    {
                        Consume();
                    }
                    else
                    {
                        billingTask = null;
                    }
                }
            }
        }

        private void CheckUnfulfiled()
        {
            // The finished task is discarded and a fresh one is started.
            billingTask = new BillingTask();
            billingTask.phase = BillingPhase.CheckUnfulfiled;
            Log();
            BillingSubsystem.CheckUnfulfiled(billingTask);
        }

        private void Consume()
        {
            // Without a transaction id there is nothing to deduplicate, so the product is granted
            // and the chain ends.
            if (billingTask.transactionId == null)
            {
                billingTask.product.Consume();
                billingTask = null;
            }
            else
            {
                if (billingTask.product.ShouldConsume())
                {
                    var settings = AppSettingsManager.AppSettings;

                    if (settings.ConsumedTransactions == null)
                    {
                        settings.ConsumedTransactions = new List<string>();
                    }

                    if (!settings.ConsumedTransactions.Contains(billingTask.transactionId))
                    {
                        billingTask.product.Consume();
                        settings.ConsumedTransactions.Add(billingTask.transactionId);
                        // Saved at once, so the record survives a restart.
                        AppSettingsManager.SaveSettings();
                    }

                    // The same task object is reset and reused for the Consume phase, so Update
                    // waits for the subsystem again.
                    billingTask.done = false;
                    billingTask.success = false;
                    billingTask.phase = BillingPhase.Consume;
                    billingTask.errorMessage = null;
                    Log();
                    BillingSubsystem.Consume(billingTask);
                }
                else
                {
                    // Products that opt out of store consumption are granted on every purchase or
                    // check, and the chain ends.
                    billingTask.product.Consume();
                    billingTask = null;
                }
            }
        }

        private void Log()
        {
        }
    }
}
