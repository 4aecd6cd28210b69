// Stand-in for Unity IAP (UnityEngine.Purchasing), the app store billing service.
// It is a stand-in: no network, no store, nothing drawn. Initialising succeeds at once, but every
// purchase the game starts is declined (never paid). Only a test can complete a purchase, through
// UnityPurchasing.CompletePurchaseForTest.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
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

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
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

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule module = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return module;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules passed in are ignored here.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }

        public ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true in this stub, whereas Unity IAP sets it from what the store reports for the
        /// product.
        /// </summary>
        public bool availableToPurchase { get; } = true;

        public Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; }

        public ProductCollection(Product[] all)
        {
            this.all = all;
        }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public static class UnityPurchasing
    {
        private static IStoreListener listener;
        private static StoreController controller;

        public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
        {
            listener = storeListener;
            // Every product gets the fixed price string "$0.99", whereas Unity IAP reads the
            // localised price from the store.
            Product[] products = builder.products
                .Select(d => new Product(d, new ProductMetadata("$0.99")))
                .ToArray();
            if (products.Length == 0)
            {
                Debug.Log("[store] initialise failed: no products");
                storeListener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            controller = new StoreController(storeListener, new ProductCollection(products));
            Debug.Log("[store] initialised with " + products.Length + " product(s): "
                + string.Join(", ", products.Select(p => p.definition.id)));
            // OnInitialized is called before Initialize returns, whereas Unity IAP reports
            // initialisation later, once the store has answered.
            storeListener.OnInitialized(controller, new ExtensionProvider());
        }

        /// <summary>
        /// Only tests call this: it is the one way a purchase completes. It hands the product to
        /// the initialised listener's ProcessPurchase and returns its answer.
        /// </summary>
        public static PurchaseProcessingResult CompletePurchaseForTest(string productId)
        {
            Product product = controller?.products.WithID(productId);
            if (product == null)
            {
                throw new InvalidOperationException("Store not initialised or unknown product: " + productId);
            }
            Debug.Log("[store] test completes purchase of " + productId);
            return listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        private sealed class StoreController : IStoreController
        {
            private readonly IStoreListener listener;

            public ProductCollection products { get; }

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            // Never takes payment: every purchase the game starts is declined.
            public void InitiatePurchase(Product product)
            {
                Debug.Log("[store] purchase of " + product?.definition.id + " declined (stand-in takes no payment)");
                // OnPurchaseFailed is called at once, inside InitiatePurchase, whereas Unity IAP
                // opens the store's purchase flow and answers later.
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        private sealed class ExtensionProvider : IExtensionProvider
        {
            public T GetExtension<T>() where T : IStoreExtension
            {
                if (typeof(T) == typeof(IAppleExtensions))
                {
                    return (T)(IStoreExtension)new AppleExtensions();
                }
                return default(T);
            }
        }

        private sealed class AppleExtensions : IAppleExtensions
        {
            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("[store] restore transactions: nothing to restore");
                // Nothing is restored and the callback gets false at once, whereas the Apple
                // extension asks the App Store and replays restored purchases through
                // ProcessPurchase.
                callback?.Invoke(false);
            }
        }
    }
}
