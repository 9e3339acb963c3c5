// Engine stand-in: the purchasing products and failure reasons, and a billing store that refuses every purchase.
using System;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public partial class ProductDefinition
    {
        public string id { get; }
        public ProductDefinition(string id) { this.id = id; }
    }

    public partial class Product
    {
        public ProductDefinition definition { get; }
        public string transactionID { get; }
        /// <summary>The store's receipt json; null when nothing was billed.</summary>
        public string receipt { get; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
        public Product(string id, string transactionID, string receipt) { definition = new ProductDefinition(id); this.transactionID = transactionID; this.receipt = receipt; }
    }

    /// <summary>
    /// The billing stand-in: nobody pays, so every purchase is refused (PaymentDeclined). Only a test's own
    /// call to PayForTests(true) makes it bill.
    /// </summary>
    public static partial class StandInStore
    {
        static bool pays;

        /// <summary>For tests only: true bills every purchase, false (the default) refuses every purchase.</summary>
        public static void PayForTests(bool pay) => pays = pay;

        /// <summary>Answers in a later frame: onPurchased with the billed product, else onFailed.</summary>
        public static void InitiatePurchase(string productId, Action<Product> onPurchased, Action<Product, PurchaseFailureReason> onFailed)
        {
            bool paid = pays;
            EngineLoop.Post(() =>
            {
                if (!paid) { onFailed(new Product(productId, null, null), PurchaseFailureReason.PaymentDeclined); return; }
                var transactionId = Guid.NewGuid().ToString("N");
                onPurchased(new Product(productId, transactionId, "{\"Store\":\"StandInStore\",\"TransactionID\":\"" + transactionId + "\",\"Payload\":\"\"}"));
            });
        }
    }
}
