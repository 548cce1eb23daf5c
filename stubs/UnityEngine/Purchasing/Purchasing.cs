// Stand-in for Unity IAP (UnityEngine.Purchasing): there is no store here, so billing answers unpaid. The products
// the builder was given are listed with a plain price worked out from the product id, and every purchase fails
// with PaymentDeclined on the next frame. The one seam is StandInStore.PaymentApprover, which only tests set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { PurchasingUnavailable }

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
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The product type is dropped, and ProductDefinition here has no type, where Unity IAP
        /// keeps it on the definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }

        public string storeSpecificId { get { return id; } }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        /// <summary>
        /// Always true in this stub; in Unity IAP it is false when the store did not make the
        /// product available.
        /// </summary>
        public bool availableToPurchase { get { return true; } }

        public string receipt { get; internal set; }

        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products) { all = products; }

        public Product[] all { get; private set; }

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        // As a store does, the listener hears of the products on a later frame.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.products);
            Engine.Post(() => listener.OnInitialized(store, store));
        }
    }

    public class StandInStore : IStoreController, IExtensionProvider
    {
        /// <summary>Null (the default) answers every purchase unpaid; only tests set it.</summary>
        public static Func<string, bool> PaymentApprover;

        private readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions.Select(d => new Product(d, new ProductMetadata
            {
                localizedPriceString = PriceOf(d.id).ToString("0.00", CultureInfo.InvariantCulture) + " USD",
                localizedTitle = d.id,
                localizedDescription = d.id
            })).ToArray());
        }

        public ProductCollection products { get; private set; }

        // A plain price from the id's characters: the same id always costs the same, 0.99 to 19.99.
        private static decimal PriceOf(string id)
        {
            return id.Sum(c => c) % 20 + 0.99m;
        }

        public void InitiatePurchase(Product product)
        {
            Engine.Post(() =>
            {
                Func<string, bool> approver = PaymentApprover;
                if (approver == null || !approver(product.definition.id))
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.receipt = JsonConvert.SerializeObject(new { Store = "StandInStore", TransactionID = Guid.NewGuid().ToString("N"), Payload = "" });
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }
    }
}
