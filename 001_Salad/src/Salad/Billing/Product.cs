namespace Salad.Billing
{
    public abstract class Product
    {
        public bool Available { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Price { get; set; }
        /// <summary>
        /// Jeśli jest ustawiony na false to za każdym razem wywoła Consume przy kupnie & restorze transakcji.
        /// </summary>
        public virtual bool ShouldConsume()
        {
            return true;
        }

        /// <summary>
        /// Grants the bought content in game. Called from PurchaseManager.Consume.
        /// </summary>
        public abstract void Consume();
    }
}
