// Stand-in for Unity IAP (UnityEngine.Purchasing): the billing service is not rebuilt. The store
// knows the products it was given, with empty prices, and answers every purchase unpaid, with no
// receipt; only a test's own call (approvePurchases) makes it approve. Restoring finds nothing
// bought.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Set only by a test: the store then approves purchases.</summary>
        public static bool approvePurchases;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.products)
            {
                products.Add(new Product { definition = definition, metadata = new ProductMetadata { localizedPriceString = string.Empty } });
            }
            Store store = new Store(listener, products.ToArray());
            // Answers at once, inside this call, and never through OnInitializeFailed, whereas
            // Unity IAP answers later, once the store has replied, and can report a failure.
            listener.OnInitialized(store, store);
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;

            public ProductCollection products { get; private set; }

            public Store(IStoreListener listener, Product[] all)
            {
                this.listener = listener;
                products = new ProductCollection { all = all };
            }

            public void InitiatePurchase(string productId)
            {
                Product product = Array.Find(products.all, p => p.definition.id == productId);
                if (approvePurchases)
                {
                    product.receipt = Receipt(product);
                    // The result that ProcessPurchase returns is ignored here, whereas in Unity
                    // IAP a Pending result keeps the purchase open and delivers it again later.
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }

            /// <summary>The store's receipt of a new order: its Payload holds the order JSON in "json".</summary>
            private static string Receipt(Product product)
            {
                string orderId = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 20);
                string order = System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, object>
                {
                    { "orderId", orderId },
                    { "productId", product.definition.id },
                    { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }
                });
                // The signature is left empty, whereas Google Play signs each order, so a
                // signature check on this receipt would fail.
                string payload = System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, string> { { "json", order }, { "signature", string.Empty } });
                return System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, string>
                {
                    { "Store", "GooglePlay" },
                    { "TransactionID", orderId },
                    { "Payload", payload }
                });
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(object)this;
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                // Answers false, which Unity IAP uses for a restore that failed, not for one that
                // found nothing to restore.
                callback(false);
            }
        }
    }
}
