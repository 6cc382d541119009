/*
 * Shared between PurchaseManager and a subsystem: phase and product go in, the remaining fields
 * come out.
 */
namespace Salad.Billing
{
    public class BillingTask
    {
        public BillingPhase phase;
        public Product product;
        public bool success;
        public bool done;
        public string transactionId;
        public string errorMessage;
    }
}
