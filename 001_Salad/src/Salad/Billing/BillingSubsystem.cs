/*
 * Base for platform billing back ends: declares the four task-based operations and keeps a two-way
 * map between Product objects and store ids.
 */
using System.Collections.Generic;

namespace Salad.Billing
{
    public abstract class BillingSubsystem
    {
        Dictionary<Product, string> productToId = new Dictionary<Product, string>();
        Dictionary<string, Product> idToProduct = new Dictionary<string, Product>();

        public abstract void Inititialize(BillingTask billingTask);

        public abstract void Purchase(BillingTask billingTask);

        public abstract void Consume(BillingTask billingTask);

        public abstract void CheckUnfulfiled(BillingTask billingTask);

        /// <summary>
        /// Each direction is overwritten separately: RegisterProduct(p, "a") followed by
        /// RegisterProduct(p, "b") leaves both "a" and "b" mapping to p.
        /// </summary>
        public void RegisterProduct(Product product, string storeId)
        {
            productToId[product] = storeId;
            idToProduct[storeId] = product;
        }

        public bool ProductExists(string id)
        {
            return idToProduct.ContainsKey(id);
        }

        public bool ProductExists(Product product)
        {
            return productToId.ContainsKey(product);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id; check ProductExists first.
        /// </summary>
        public Product GetProduct(string id)
        {
            return idToProduct[id];
        }

        public string GetProductId(Product product)
        {
            return productToId[product];
        }

        public List<string> GetProductIds()
        {
            // Returns a copy of the keys.
            return new List<string>(idToProduct.Keys);
        }
    }
}
