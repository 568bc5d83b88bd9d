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
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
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

    /// <summary>Store-specific ids of one product, for a collection initializer; the stand-in
    /// sells every product under its own id, so they are not kept.</summary>
    public class IDs : IEnumerable
    {
        public void Add(string id, params string[] stores)
        {
        }

        public IEnumerator GetEnumerator()
        {
            return new string[0].GetEnumerator();
        }
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal readonly List<string> ids = new List<string>();
        internal bool googlePublicKeySet;

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            ids.Add(id);
            return this;
        }

        /// <summary>Only the Google Play configuration exists here.</summary>
        public T Configure<T>()
        {
            return (T)(object)this;
        }

        void IGooglePlayConfiguration.SetPublicKey(string key)
        {
            // Any key: no purchase here is ever signed for it.
            googlePublicKeySet = true;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }

        public ProductMetadata metadata { get; internal set; }

        public bool availableToPurchase { get; internal set; }

        /// <summary>Null until a paying stand-in store delivers it; then a plain, unsigned string.</summary>
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }

        public Product[] all { get; private set; }

        public Product WithID(string id)
        {
            return Array.Find(all, p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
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
            EngineHost.NextFrame(() =>
            {
                if (!TestStore.available)
                {
                    TestStore.Outcomes.Add("initialize: PurchasingUnavailable");
                    listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                    return;
                }
                TestStore.Outcomes.Add("initialize: ok");
                StandInStore store = new StandInStore(listener, builder);
                listener.OnInitialized(store, store);
            });
        }

        /// <summary>
        /// Test-only switches. Nothing in the game calls them, so in a run without a test there is
        /// no store and nothing is paid.
        /// </summary>
        public static class TestStore
        {
            internal static bool available;
            internal static bool pays;
            internal static readonly Dictionary<string, string> prices = new Dictionary<string, string>();

            /// <summary>What the stand-in answered, in order, e.g. "initialize: ok",
            /// "buy item_0: PaymentDeclined", "buy item_0: delivered, Complete".</summary>
            public static readonly List<string> Outcomes = new List<string>();

            /// <summary>
            /// Later Initialize calls answer OnInitialized with the builder's products. A product
            /// gets the price string given for its id; one with no price is listed but not
            /// available to purchase (price string "").
            /// </summary>
            public static void MakeAvailable(IDictionary<string, string> priceStringById)
            {
                available = true;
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
                pays = true;
            }
        }

        /// <summary>Back to no store, nothing paid, no outcomes.</summary>
        public static void ResetStandIn()
        {
            TestStore.available = false;
            TestStore.pays = false;
            TestStore.prices.Clear();
            TestStore.Outcomes.Clear();
        }

        private sealed class StandInStore : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;
            private readonly bool googlePublicKeySet;

            internal StandInStore(IStoreListener listener, ConfigurationBuilder builder)
            {
                this.listener = listener;
                googlePublicKeySet = builder.googlePublicKeySet;
                products = new ProductCollection(builder.ids.ConvertAll(id =>
                {
                    string price;
                    bool priced = TestStore.prices.TryGetValue(id, out price);
                    return new Product
                    {
                        definition = new ProductDefinition { id = id },
                        metadata = new ProductMetadata { localizedPriceString = priced ? price : "" },
                        availableToPurchase = priced
                    };
                }).ToArray());
            }

            public ProductCollection products { get; private set; }

            /// <summary>Answers on the next frame.</summary>
            public void InitiatePurchase(Product product)
            {
                EngineHost.NextFrame(() =>
                {
                    string name = "buy " + product.definition.id + ": ";
                    PurchaseFailureReason reason;
                    if (!product.availableToPurchase)
                    {
                        reason = PurchaseFailureReason.ProductUnavailable;
                    }
                    else if (!TestStore.pays)
                    {
                        reason = PurchaseFailureReason.PaymentDeclined;
                    }
                    else if (googlePublicKeySet)
                    {
                        reason = PurchaseFailureReason.SignatureInvalid;
                    }
                    else
                    {
                        product.receipt = "stand-in receipt for " + product.definition.id + " (unsigned)";
                        PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                        TestStore.Outcomes.Add(name + "delivered, " + result);
                        return;
                    }
                    TestStore.Outcomes.Add(name + reason);
                    listener.OnPurchaseFailed(product, reason);
                });
            }
        }
    }
}
