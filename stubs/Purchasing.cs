// Stand-in for Unity's in-app purchasing (billing), not the real store: nothing is charged and a
// purchase goes unpaid, ending in OnPurchaseFailed, unless a test's own call has set UnityPurchasing.pays.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { NoProductsAvailable }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class IDs : IEnumerable
    {
        internal List<string> ids = new List<string>();

        /// <summary>
        /// The store name is ignored, and only the first ID added becomes storeSpecificId. Unity's
        /// purchasing uses the ID listed for the store it runs on.
        /// </summary>
        public void Add(string id, string store)
        {
            ids.Add(id);
        }

        public IEnumerator GetEnumerator()
        {
            return ids.GetEnumerator();
        }
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase;
    }

    public class ProductCollection
    {
        internal List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class ConfigurationBuilder
    {
        internal ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        // A product with an empty id is not available to purchase.
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            ProductDefinition definition = new ProductDefinition { id = id, storeSpecificId = storeIDs.ids[0] };
            products.all.Add(new Product { definition = definition, availableToPurchase = id != string.Empty });
            return this;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class UnityPurchasing
    {
        // Only a test's own call sets it: then a purchase is paid.
        public static bool pays;

        /// <summary>
        /// Answers the listener before returning, while Unity's purchasing answers later, once the
        /// store has replied.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.all.Exists(p => p.availableToPurchase))
            {
                Store store = new Store { listener = listener, products = builder.products };
                listener.OnInitialized(store, store);
            }
            else
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
        }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal IStoreListener listener;

        public ProductCollection products { get; set; }

        public void InitiatePurchase(Product product)
        {
            // The answer from ProcessPurchase is ignored here, so a Pending purchase is never
            // delivered again as it would be in Unity.
            if (UnityPurchasing.pays)
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            else
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>()
        {
            return (T)(object)this;
        }

        // Nothing was bought here, so nothing is restored.
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(true);
        }
    }
}
