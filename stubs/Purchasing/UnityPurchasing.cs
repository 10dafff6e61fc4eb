// Stand-in for Unity IAP: the builder's products offered at once, and a store that declines payment unless a test says otherwise.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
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

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
        public string storeSpecificId { get { return id; } }
    }

    /// <summary>
    /// Left at its defaults: no store catalog exists here.
    /// </summary>
    public class ProductMetadata
    {
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true here, while Unity IAP sets it only for products the store could fetch.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> products = new Dictionary<string, Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition definition in definitions)
                products[definition.id] = new Product(definition);
        }

        internal int count { get { return products.Count; } }

        public Product WithID(string id)
        {
            Product product;
            return products.TryGetValue(id, out product) ? product : null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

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

    public interface IExtensionProvider
    {
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// Ignores the module here, while Unity IAP takes the builder's store configuration from
        /// it.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Debug.Log("Purchasing: AddProduct " + id + " " + type);
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private class Controller : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;

            public Controller(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            /// <summary>
            /// The PurchaseProcessingResult from ProcessPurchase is dropped here, while in Unity
            /// IAP a Pending result keeps the transaction open until the game confirms it.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                bool paid = PurchasesPaid;
                Debug.Log("Purchasing: InitiatePurchase " + product.definition.id + " paid " + paid);
                Host.Later(() =>
                {
                    if (paid)
                        listener.ProcessPurchase(new PurchaseEventArgs(product));
                    else
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }
        }

        static UnityPurchasing()
        {
            Host.Resetting += () => PurchasesPaid = false;
        }

        /// <summary>
        /// Host side: only a test's own call may set it; then purchases end in ProcessPurchase instead of
        /// PaymentDeclined.
        /// </summary>
        public static bool PurchasesPaid { get; set; }

        /// <summary>
        /// Fails only when the builder holds no product and counts every added product as
        /// available, while the real store fails with NoProductsAvailable when none of them can be
        /// fetched.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new ProductCollection(builder.products);
            Debug.Log("Purchasing: Initialize " + products.count + " products");
            Host.Later(() =>
            {
                if (products.count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                var controller = new Controller(listener, products);
                listener.OnInitialized(controller, controller);
            });
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IStoreCallback
    {
    }

    public interface IStore
    {
        void Initialize(IStoreCallback callback);
        void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products);
        void Purchase(ProductDefinition product, string developerPayload);
        void FinishTransaction(ProductDefinition product, string transactionId);
    }
}
