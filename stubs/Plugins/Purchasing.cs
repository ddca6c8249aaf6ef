// Stand-in for Unity IAP (UnityEngine.Purchasing): a plain local store that lists products and answers unpaid. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The only way a purchase completes: a test's own code sets PayNextPurchase; the next InitiatePurchase
    /// then goes to ProcessPurchase, and the switch resets. Otherwise every purchase fails as PaymentDeclined.
    /// </summary>
    public static class StandInStore
    {
        public static bool PayNextPurchase;

        /// <summary>The listed local price: NT$30..NT$300, fixed by the product id.</summary>
        public static int PriceOf(string productId)
        {
            int sum = 0;
            foreach (char c in productId) sum += c;
            return 30 * (1 + sum % 10);
        }
    }

    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { NoProductsAvailable }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        /// <summary>
        /// Both modules are ignored, unlike Unity, which builds the store configuration from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.RemoveAll(p => p.id == id);
            Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        /// <summary>
        /// The type argument is dropped, and there is no type property; Unity's ProductDefinition
        /// keeps the type it is given.
        /// </summary>
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
        }

        public string id { get; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, bool available)
        {
            this.definition = definition;
            availableToPurchase = available;
            // The price comes from PriceOf, not from a store catalog as in Unity.
            metadata = new ProductMetadata { localizedPriceString = "NT$" + StandInStore.PriceOf(definition.id) };
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return receipt != null; } }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }

        public Product[] all { get; }

        public Product WithID(string id) { return Array.Find(all, p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers on the next frame: OnInitialized with every added product, or NoProductsAvailable.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new LocalStore(listener, builder.Products.ConvertAll(d => new Product(d, true)).ToArray());
            PluginFrames.Next(() =>
            {
                if (store.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }
    }

    internal class LocalStore : IStoreController, IExtensionProvider
    {
        readonly IStoreListener listener;
        int transactions;

        public LocalStore(IStoreListener listener, Product[] products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; }

        /// <summary>Answers on the next frame: unpaid (PaymentDeclined) unless StandInStore.PayNextPurchase was set.</summary>
        public void InitiatePurchase(Product product)
        {
            bool pay = StandInStore.PayNextPurchase;
            StandInStore.PayNextPurchase = false;
            PluginFrames.Next(() =>
            {
                if (product == null || !product.availableToPurchase) listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                else if (!pay) listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                else
                {
                    product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"standin-" + (++transactions) + "\"}";
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
            });
        }
    }
}
