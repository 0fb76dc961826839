// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service: the store initializes with
// the products it was configured with (no store prices: localizedPrice 0) and answers unpaid: a
// purchase fails with PaymentDeclined on the next frame. Only a test's own call,
// StandardPurchasingModule.ApproveNextPurchaseForTest(), makes the next purchase go through
// ProcessPurchase. Answers come on the next frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IExtensionProvider { }
    public interface IPurchasingModule { }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        internal static bool Approved;
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }

        /// <summary>Test hook: the next purchase is paid and goes through ProcessPurchase.</summary>
        public static void ApproveNextPurchaseForTest() { Approved = true; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();
        /// <summary>
        /// The modules passed in are ignored in this stub, while Unity IAP builds its store from
        /// them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (Products.All(p => p.id != id)) Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener _listener;
            readonly Product[] _products;

            public Store(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
            {
                _listener = listener;
                // Each product gets one fixed currency code in this stub, while Unity IAP fills
                // the metadata from the store's own listing.
                _products = definitions.Select(d => new Product { definition = d, metadata = new ProductMetadata { isoCurrencyCode = "IDR" } }).ToArray();
            }

            public void InitiatePurchase(string productId)
            {
                var product = _products.FirstOrDefault(p => p.definition.id == productId);
                if (product == null) { Debug.LogWarning("[IAP] trying to purchase an unknown product " + productId); return; }
                bool paid = StandardPurchasingModule.Approved;
                StandardPurchasingModule.Approved = false;
                Debug.Log("[IAP] purchase " + productId + ": " + (paid ? "paid" : "payment declined"));
                Host.NextFrame(() =>
                {
                    // The PurchaseProcessingResult is ignored here, so a Pending answer is neither
                    // kept nor delivered again, unlike Unity IAP, which holds the transaction
                    // until it is confirmed.
                    if (paid) _listener.ProcessPurchase(new PurchaseEventArgs(product));
                    else _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var defs = builder.Products.ToArray();
            Host.NextFrame(() =>
            {
                if (defs.Length == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
                var store = new Store(listener, defs);
                Debug.Log("[IAP] store ready with " + string.Join(", ", defs.Select(d => d.id + " (" + d.type + ")").ToArray()));
                listener.OnInitialized(store, store);
            });
        }
    }
}
