// Stand-in for the in-app purchase service (namespace UnityEngine.Purchasing).
// There is no store here: UnityPurchasing.Initialize answers OnInitializeFailed(PurchasingUnavailable)
// on the next frame. Only a test's own call, UnityPurchasing.TestStore.MakeAvailable(prices),
// lets Initialize answer OnInitialized with a store of the builder's products. A purchase answers
// OnPurchaseFailed(PaymentDeclined) unless the test also called TestStore.MakePurchasesPay(); a
// paying store hands ProcessPurchase a product whose receipt is a plain, unsigned string. A builder
// given a Google public key (SetPublicKey) finds no purchase signed for it: OnPurchaseFailed
// (SignatureInvalid). No key ships and none is made. ResetStandIn() puts the test state back.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable = 0
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable = 0,
        NoProductsAvailable = 1,
        AppNotKnown = 2
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable = 0,
        SignatureInvalid = 1,
        PaymentDeclined = 2
    }

    public enum PurchaseProcessingResult
    {
        Complete = 0
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }

    /// <summary>Store-specific ids of one product: Add(id, stores) in a collection initializer.</summary>
    public class IDs : IEnumerable
    {
        private readonly List<KeyValuePair<string, string>> idByStore = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                idByStore.Add(new KeyValuePair<string, string>(store, id));
            }
        }

        public IEnumerator GetEnumerator()
        {
            return idByStore.GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        internal bool googlePublicKeySet;

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            definitions.RemoveAll(d => d.id == id);
            definitions.Add(new ProductDefinition(id));
            return this;
        }

        /// <summary>Only the Google Play configuration exists here.</summary>
        public T Configure<T>()
        {
            object configuration = new GooglePlayConfiguration(this);
            if (configuration is T asked)
            {
                return asked;
            }
            throw new NotSupportedException("No store configuration " + typeof(T).Name + " in the purchase stand-in.");
        }

        private sealed class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            private readonly ConfigurationBuilder builder;

            internal GooglePlayConfiguration(ConfigurationBuilder builder)
            {
                this.builder = builder;
            }

            public void SetPublicKey(string key)
            {
                // Any key: no purchase here is ever signed for it.
                builder.googlePublicKeySet = true;
            }
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }

        public string localizedPriceString { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase { get; private set; }

        /// <summary>Null until a paying stand-in store delivers it; then a plain, unsigned string.</summary>
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        public Product[] all
        {
            get { return products; }
        }

        public Product WithID(string id)
        {
            return Array.Find(products, p => p.definition.id == id);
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

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers on the next frame, like a store that answers later.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<ProductDefinition> definitions = new List<ProductDefinition>(builder.definitions);
            bool keySet = builder.googlePublicKeySet;
            int calledIn = TestStore.generation;
            EngineHost.NextFrame(() =>
            {
                if (calledIn != TestStore.generation)
                {
                    return;
                }
                if (!TestStore.IsAvailable)
                {
                    TestStore.Outcomes.Add("initialize: PurchasingUnavailable");
                    listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                    return;
                }
                StandInStore store = new StandInStore(listener, definitions, keySet);
                if (Array.TrueForAll(store.products.all, p => !p.availableToPurchase))
                {
                    TestStore.Outcomes.Add("initialize: NoProductsAvailable");
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                TestStore.Outcomes.Add("initialize: ok");
                listener.OnInitialized(store, store);
            });
        }

        /// <summary>
        /// Test-only switches. Nothing in the game calls them, so in a run without a test there is
        /// no store and nothing is paid.
        /// </summary>
        public static class TestStore
        {
            internal static int generation;
            private static readonly Dictionary<string, string> prices = new Dictionary<string, string>();

            /// <summary>What the stand-in answered, in order, e.g. "initialize: ok",
            /// "buy item_0: PaymentDeclined", "buy item_0: delivered, Complete".</summary>
            public static readonly List<string> Outcomes = new List<string>();

            public static bool IsAvailable { get; private set; }

            public static bool PurchasesPay { get; private set; }

            /// <summary>
            /// Later Initialize calls answer OnInitialized with the builder's products. A product
            /// gets the price string given for its id; one with no price is listed but not
            /// available to purchase (price string "").
            /// </summary>
            public static void MakeAvailable(IDictionary<string, string> priceStringById)
            {
                IsAvailable = true;
                prices.Clear();
                foreach (KeyValuePair<string, string> pair in priceStringById)
                {
                    prices[pair.Key] = pair.Value;
                }
            }

            /// <summary>Purchases on an available store are paid (ProcessPurchase is called),
            /// unless the builder was given a public key.</summary>
            public static void MakePurchasesPay()
            {
                PurchasesPay = true;
            }

            /// <summary>Back to no store, nothing paid, no outcomes; answers still pending are dropped.</summary>
            public static void ResetStandIn()
            {
                generation++;
                IsAvailable = false;
                PurchasesPay = false;
                prices.Clear();
                Outcomes.Clear();
            }

            internal static string PriceOf(string id)
            {
                string price;
                return prices.TryGetValue(id, out price) ? price : null;
            }
        }

        /// <summary>Same as TestStore.ResetStandIn().</summary>
        public static void ResetStandIn()
        {
            TestStore.ResetStandIn();
        }

        private sealed class StandInStore : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;
            private readonly bool googlePublicKeySet;
            private readonly int createdIn;
            private int receipts;

            internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions, bool googlePublicKeySet)
            {
                this.listener = listener;
                this.googlePublicKeySet = googlePublicKeySet;
                createdIn = TestStore.generation;
                Product[] list = new Product[definitions.Count];
                for (int i = 0; i < list.Length; i++)
                {
                    string price = TestStore.PriceOf(definitions[i].id);
                    list[i] = new Product(definitions[i], new ProductMetadata(price ?? ""), price != null);
                }
                products = new ProductCollection(list);
            }

            public ProductCollection products { get; private set; }

            /// <summary>Answers on the next frame.</summary>
            public void InitiatePurchase(Product product)
            {
                EngineHost.NextFrame(() =>
                {
                    if (createdIn == TestStore.generation)
                    {
                        Answer(product);
                    }
                });
            }

            private void Answer(Product product)
            {
                string name = "buy " + (product != null ? product.definition.id : "(null)") + ": ";
                PurchaseFailureReason reason;
                if (product == null || products.WithID(product.definition.id) != product || !product.availableToPurchase)
                {
                    reason = PurchaseFailureReason.ProductUnavailable;
                }
                else if (!TestStore.PurchasesPay)
                {
                    reason = PurchaseFailureReason.PaymentDeclined;
                }
                else if (googlePublicKeySet)
                {
                    reason = PurchaseFailureReason.SignatureInvalid;
                }
                else
                {
                    receipts++;
                    product.receipt = "stand-in receipt " + receipts + " for " + product.definition.id + " (unsigned)";
                    PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
                    TestStore.Outcomes.Add(name + "delivered, " + result);
                    return;
                }
                TestStore.Outcomes.Add(name + reason);
                listener.OnPurchaseFailed(product, reason);
            }
        }
    }
}
