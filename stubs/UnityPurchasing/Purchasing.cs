// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers every purchase unpaid (PaymentDeclined), issues no receipts, so every subscription is inactive; only a test's StandardPurchasingModule.TestPayNext makes one purchase paid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { UserCancelled, PaymentDeclined }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedTitle, localizedDescription = "", isoCurrencyCode = "USD", localizedPriceString;
        public decimal localizedPrice;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public string transactionID, receipt;
        public bool hasReceipt => receipt != null;
        /// <summary>
        /// Fixed true here; in Unity IAP it comes from the store's product data.
        /// </summary>
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        public Product[] all;
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product item, PurchaseFailureReason r);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        internal static readonly HashSet<string> paidNext = new HashSet<string>();
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
        // For tests only: the next purchase of productId is paid.
        public static void TestPayNext(string productId) => paidNext.Add(productId);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(IPurchasingModule module, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        // Prices come from the catalogue shipped in Resources (the store console's stand-in).
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            decimal price = 0;
            var asset = Resources.Load<TextAsset>("Data/Android/local_iap_config");
            if (asset != null)
                foreach (var item in JsonDocument.Parse(asset.text).RootElement.GetProperty("iap_list").EnumerateArray())
                    if (item.TryGetProperty("product_id", out var pid) && pid.GetString() == id && item.TryGetProperty("price", out var p)) price = p.GetDecimal();
            products.Add(new Product
            {
                definition = new ProductDefinition { id = id, type = type },
                metadata = new ProductMetadata { localizedTitle = id, localizedPrice = price, localizedPriceString = "$" + price }
            });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener, products = new ProductCollection { all = builder.products.ToArray() } };
            // Answers at once, inside Initialize, where Unity IAP reports initialization later,
            // after the store answers.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener listener;
            static int transactions;
            public ProductCollection products { get; set; }
            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
            /// <summary>
            /// Empty, so no deferred purchase is ever reported; Unity IAP calls back for Apple
            /// purchases that await approval.
            /// </summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                if (product == null || !StandardPurchasingModule.paidNext.Remove(productId))
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = "T" + ++transactions;
                product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
                // The listener's result is ignored: a Pending answer is not kept and delivered
                // again, as Unity IAP does until the purchase is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
        }
    }

    // Unity IAP's JSON helper: objects as Dictionary<string, object>, arrays as List<object>, numbers as double.
    public static class MiniJson
    {
        public static object JsonDecode(string json)
        {
            try { return Convert(JsonDocument.Parse(json).RootElement); } catch (JsonException) { return null; }
        }

        /// <summary>
        /// Whole numbers come back as double, where Unity IAP's MiniJson gives long for numbers
        /// without a decimal point.
        /// </summary>
        static object Convert(JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value)),
            JsonValueKind.Array => e.EnumerateArray().Select(Convert).ToList(),
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number => e.GetDouble(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null
        };
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}
