// Stand-in for Unity IAP (UnityEngine.Purchasing): billing is not rebuilt; the store initialises at once and every purchase answers unpaid (PaymentDeclined).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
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

    public interface IExtensionProvider { }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum ProductType { Consumable, NonConsumable, Subscription }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    /// <summary>Store ids of a product: id → store names.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> storeToId = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) storeToId[store] = id;
        }

        internal string IdFor(string store) { string id; return storeToId.TryGetValue(store, out id) ? id : null; }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return storeToId.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; internal set; }
        public bool hasReceipt { get { return receipt != null; } }
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition, string price)
        {
            this.definition = definition;
            metadata = new ProductMetadata { localizedPriceString = price };
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> products;

        internal ProductCollection(List<Product> products) { this.products = products; }

        public Product[] all { get { return products.ToArray(); } }

        public Product WithID(string id) { return products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // storeSpecificId is always resolved for Google Play, falling back to the generic id.
            // The real builder resolves it for whichever store is active.
            products.Add(new ProductDefinition(id, storeIDs.IdFor(GooglePlay.Name) ?? id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitialized runs before Initialize returns, with every product available at a
            // fixed $0.99 price. The real call fetches products and prices from the store and
            // reports back later.
            var controller = new StandInStore.Controller(listener, builder.products.Select(d => new Product(d, "$0.99")).ToList());
            listener.OnInitialized(controller, controller);
        }
    }

    /// <summary>The stand-in store. Nothing is paid unless a test marks a product paid.</summary>
    public static class StandInStore
    {
        private static readonly HashSet<string> paid = new HashSet<string>();
        private static readonly HashSet<string> receipts = new HashSet<string>();
        private static int transactions;

        /// <summary>For tests only: the next purchases of this product go through and carry a valid receipt.</summary>
        public static void MarkPaidForTest(string productId) { paid.Add(productId); }

        internal static bool IsIssued(string receipt) { return receipt != null && receipts.Contains(receipt); }

        internal class Controller : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;

            public ProductCollection products { get; private set; }

            public Controller(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public void InitiatePurchase(Product product)
            {
                if (!paid.Contains(product.definition.id))
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"standin." + (++transactions) + "\",\"ProductId\":\"" + product.definition.storeSpecificId + "\"}";
                receipts.Add(product.receipt);
                // The result that ProcessPurchase returns is ignored, so Pending has no effect
                // here. In Unity IAP, Pending keeps the transaction open until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt { }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() { }
        public IAPSecurityException(string message) : base(message) { }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public class CrossPlatformValidator
    {
        /// <summary>
        /// Both keys and the bundle id are ignored; validity rests only on the receipts
        /// StandInStore issued.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        /// <summary>Only receipts the stand-in store issued are valid.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (!StandInStore.IsIssued(unityIAPReceipt)) throw new IAPSecurityException("Receipt not issued by the store");
            // A valid receipt yields an empty array here, while the real validator returns the
            // parsed receipts.
            return new IPurchaseReceipt[0];
        }
    }
}
