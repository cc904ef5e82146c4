// Stand-in for Unity IAP (UnityEngine.Purchasing) and the Google Play store behind it, which can't be had here:
// only what IapManager calls. It answers unpaid: every purchase is declined, unless a test's own call sets
// GooglePlayStore.Paid. Nothing is signed, so the Google Play public key is taken and not used.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    // A product's id in each store.
    public class IDs : IEnumerable
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, string store)
        {
            ids[store] = id;
        }

        public IEnumerator GetEnumerator()
        {
            return ids.GetEnumerator();
        }
    }

    public interface IStoreConfiguration
    {
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The store IDs are dropped and the generic id is kept, unlike Unity IAP, which uses
            // the GooglePlay id from them as the product's store-specific id.
            products.Add(new Product(id, type));
            return this;
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            return (T)(object)this;
        }

        void IGooglePlayConfiguration.SetPublicKey(string key)
        {
        }
    }

    public class ProductDefinition
    {
        public readonly string id;
        public readonly ProductType type;

        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class Product
    {
        public readonly ProductDefinition definition;

        public bool availableToPurchase
        {
            // Always true in this stub, unlike Unity IAP, where it follows what the store reports
            // for the product.
            get { return true; }
        }

        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return receipt != null; }
        }

        internal Product(string id, ProductType type)
        {
            definition = new ProductDefinition(id, type);
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all;

        internal ProductCollection(List<Product> all)
        {
            this.all = all;
        }

        public Product WithID(string id)
        {
            return all.Find(product => product.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(Product product, string payload);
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

    public static class UnityPurchasing
    {
        // Hands the listener a store that holds each added product that has an id; with none, initialisation fails.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = builder.products.FindAll(product => !string.IsNullOrEmpty(product.definition.id));
            Debug.Log("[store] initialised with " + products.Count + " products");
            if (products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            GooglePlayStore store = new GooglePlayStore(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }
    }

    public class GooglePlayStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        // Off: every purchase is declined. Only a test's own call sets it; the game, the example and no setting do.
        public static bool Paid;

        readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal GooglePlayStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            InitiatePurchase(product, null);
        }

        // Paid, the product gets a receipt holding its id, a new transaction id and the payload, if any.
        public void InitiatePurchase(Product product, string payload)
        {
            if (!Paid)
            {
                Debug.Log("[store] " + product.definition.id + ": payment declined");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            // This bare JSON is the whole receipt here, unlike Unity IAP, which wraps the store's
            // data in Store, TransactionID and Payload fields.
            product.receipt = JsonSerializer.Serialize(new { productId = product.definition.id, transactionId = Guid.NewGuid().ToString("N"), payload });
            Debug.Log("[store] " + product.definition.id + ": paid");
            // The listener is called at once and its PurchaseProcessingResult is ignored, unlike
            // Unity IAP, which answers asynchronously and keeps a Pending purchase open until it
            // is confirmed.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        // Delivers each NonConsumable that has a receipt again, then reports success.
        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (Product product in products.all)
            {
                if (product.definition.type == ProductType.NonConsumable && product.hasReceipt)
                {
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
            }
            callback(true);
        }
    }
}
