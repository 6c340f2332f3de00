// Stand-in for Unity IAP (UnityEngine.Purchasing; billing is not rebuilt). The store initialises
// and lists the products, and answers unpaid: every purchase ends in OnPurchaseFailed. Only a test
// may set StandInStore.Paid; then the purchase reaches ProcessPurchase with a receipt that
// CrossPlatformValidator reads back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined = 5 }
    public enum InitializationFailureReason { }

    public static class StandInStore
    {
        /// <summary>Unpaid unless a test sets it.</summary>
        public static bool Paid;
    }

    public interface IPurchasingModule { }
    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
        public string receipt;
    }

    public class ProductCollection
    {
        internal readonly List<Product> m_Products = new List<Product>();
        public Product WithID(string id) { return m_Products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.Add(new ProductDefinition { id = id, storeSpecificId = id });
            return this;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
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
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }
    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    class StandInController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener m_Listener;
        readonly ProductCollection m_Products = new ProductCollection();
        int m_Transactions;

        public StandInController(IStoreListener listener, ConfigurationBuilder builder)
        {
            m_Listener = listener;
            foreach (ProductDefinition d in builder.m_Products) m_Products.m_Products.Add(new Product { definition = d });
        }

        public ProductCollection products { get { return m_Products; } }

        /// <summary>
        /// Neither a purchase still in progress nor availableToPurchase is checked; Unity IAP
        /// refuses a second purchase while one is pending, reporting ExistingPurchasePending.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            StandInEngine.OnNextFrame(() =>
            {
                if (!StandInStore.Paid)
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.receipt = Security.StandInReceipt.Make(product.definition.id, "GPA.standin." + ++m_Transactions);
                m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
        /// <summary>
        /// Calls back true on the next frame and re-delivers nothing; on Apple stores, Unity IAP's
        /// restore sends restored purchases through ProcessPurchase.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) { StandInEngine.OnNextFrame(() => callback(true)); }
    }

    public static class UnityPurchasing
    {
        /// <summary>The store answers OnInitialized on the next frame.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StandInController(listener, builder);
            StandInEngine.OnNextFrame(() => listener.OnInitialized(controller, controller));
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public enum GooglePurchaseState { Purchased }

    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public GooglePurchaseState purchaseState { get; internal set; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    /// <summary>The receipt the stand-in store writes: JSON that names the product.</summary>
    static class StandInReceipt
    {
        public static string Make(string productId, string transactionId)
        {
            return "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + transactionId + "\",\"productId\":\"" + productId + "\",\"purchaseState\":0}";
        }
    }

    public class CrossPlatformValidator
    {
        /// <summary>
        /// The keys and bundle id are ignored; Unity IAP's validator uses them to check each
        /// receipt.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        /// <summary>Reads a stand-in receipt back; anything else is refused.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                // No signature is read or checked; Unity IAP's validator verifies the Google Play
                // signature and throws when it does not match.
                var o = System.Text.Json.Nodes.JsonNode.Parse(unityIAPReceipt).AsObject();
                return new IPurchaseReceipt[]
                {
                    new GooglePlayReceipt
                    {
                        productID = (string)o["productId"],
                        purchaseState = (GooglePurchaseState)(int)o["purchaseState"],
                    }
                };
            }
            catch (Exception e) when (!(e is IAPSecurityException))
            {
                throw new IAPSecurityException("Invalid receipt");
            }
        }
    }

    /// <summary>The Google Play key class; it carries no key here.</summary>
    public class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    /// <summary>The Apple root certificate class; it carries no key here.</summary>
    public class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
