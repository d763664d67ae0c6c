/*
 * Runs in-app purchasing through Unity IAP, with this component as the store listener. InitIap
 * turns the GiftIAPConfig entries into product definitions and starts UnityPurchasing, which later
 * calls OnInitialized or OnInitializeFailed. OnInitialized stores the controller, registers the
 * Apple deferred-purchase listener, reports subscription state through OnSubscribeSure and logs
 * unpurchasable products. OnPurchaseClicked starts a purchase through the stored controller; the
 * store then calls ProcessPurchase, which validates the receipt, or OnPurchaseFailed, and both
 * report through the callback given to SetIapResult. SetIapResult and OnSubscribeSure must be
 * assigned before initialization finishes for their results to reach the caller.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GiftClient;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.Purchasing.Extension;

public class PurchaseManager : MonoBehaviour, IStoreListener
{
    #region 订阅相关

    /// <summary>
    /// Null until OnInitialized runs. OnPurchaseClicked returns early while it is null, and
    /// IsSubscriptionActive reads it directly, so call IsSubscriptionActive only after
    /// initialization.
    /// </summary>
    IStoreController controller; // The Unity Purchasing system.
    IExtensionProvider extensions;

    private const string SUBSCRIPTION_SAVE_STR = "UNITY_SUBSCRIPTION_SAVE_STR";

    /// <summary>
    /// An id and type-name pair taken from the config. ProducktType must exactly match a
    /// ProductType member name, because InitIap parses it with Enum.Parse.
    /// </summary>
    private class ProductCatalogItem
    {
        public string ProducktId;
        public string ProducktType;
    }

    /// <summary>
    /// Unwraps a Unity IAP receipt through three nested JSON layers: the outer receipt's Payload
    /// string, the json and signature strings inside that payload, and the purchase fields inside
    /// json.
    /// </summary>
    private class GooglePurchaseData
    {
       public string inAppPurchaseData;
       public string inAppDataSignature;
       public GooglePurchaseJson json;

        /// <summary>
        /// If any of the three parses throws, the catch logs the receipt, sets both strings to
        /// empty and leaves json at its default, with all fields null; the constructor itself never
        /// throws.
        /// </summary>
        public GooglePurchaseData(String receipt)
        {
            try
            {
                // Each FromJson reads a string field produced by the parse before it, so the three
                // calls must run in this order.
                var r = JsonUtility.FromJson<GooglePurchaseReceipt>(receipt);
                var p = JsonUtility.FromJson<GooglePurchasePayload>(r.Payload);
                var j = JsonUtility.FromJson<GooglePurchaseJson>(p.json);
                this.inAppPurchaseData = p.json;
                this.inAppDataSignature = p.signature;
                this.json = j;
            }
            catch
            {
                Debug.Log("Could not parse receipt: " + receipt);
                this.inAppPurchaseData = string.Empty;
                this.inAppDataSignature = string.Empty;
            }
        }

        /// <summary>
        /// JsonUtility fills fields by matching names, so these names must match the purchase data
        /// keys. autoRenewing is a string, which is why IsSubscriptionActive compares it with the
        /// text "true".
        /// </summary>
        [System.Serializable]
        public struct GooglePurchaseJson
        {
            public string autoRenewing;
            public string orderId;
            public string packageName;
            public string productId;
            public string purchaseTime;
            public string purchaseState;
            public string developerPayload;
            public string purchaseToken;
        }

        /// <summary>
        /// Needs [Serializable] so that JsonUtility can fill it; only json and signature are read.
        /// </summary>
        [System.Serializable]
        private struct GooglePurchasePayload
        {
            public string json;
            public string signature;
        }

        /// <summary>
        /// Payload is the only field read from the outer receipt.
        /// </summary>
        [System.Serializable]
        private struct GooglePurchaseReceipt
        {
            public string Payload;
        }
    }

    private const string Text = "NetWork Error, Please retry Later!";

    /// <summary>
    /// Invoked once, from OnInitialized, with the result of IsSubscriptionActive. If it is
    /// unassigned at that moment, the subscription state is not reported.
    /// </summary>
    public Action<bool> OnSubscribeSure = null;

    /// <summary>
    /// cancel comes only from user cancellation in OnPurchaseFailed. validPurchaseError covers both
    /// failed receipt validation in ProcessPurchase and every other failure reason.
    /// </summary>
    public enum eIapResult
    {
        cancel,
        ok,
        validPurchaseError,
    };

    /// <summary>
    /// error is null for ok and cancel, holds the exception message when validation fails, and
    /// holds the failure reason name otherwise.
    /// </summary>
    public delegate void IAPCallBack(eIapResult result, Product product, string error);

    private IAPCallBack iapCallBack;

    /// <summary>
    /// Replaces any earlier callback. With none set, purchases still complete, but no outcome is
    /// reported.
    /// </summary>
    public void SetIapResult(IAPCallBack iap)
    {
        iapCallBack = iap;
    }

    /// <summary>
    /// Returns an empty list for a null config. If iteration throws partway, for example on a null
    /// iap_list or a null entry, the exception is swallowed and the entries added so far are
    /// returned.
    /// </summary>
    private List<ProductCatalogItem> InitIapList(GiftIAPConfig iapConfig)
    {
        var list = new List<ProductCatalogItem>();

        if (iapConfig == null)
        {
            return list;
        }

        try
        {
            foreach (var iapInfo in iapConfig.iap_list)
            {
                list.Add(new ProductCatalogItem
                {
                    ProducktId = iapInfo.product_id,
                    ProducktType = iapInfo.product_type,
                });
            }
        }
        catch (Exception)
        {
        }

        return list;
    }
    
    /// <summary>
    /// UnityPurchasing.Initialize only starts initialization; its outcome arrives later through
    /// OnInitialized or OnInitializeFailed.
    /// </summary>
    public void InitIap(GiftIAPConfig iapConfig)
    {var list = InitIapList(iapConfig);
        // Build our configuration
        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        // IAP ProductID 商品的类别  分为消耗型、一次性购买的非消耗型、自动续费的订阅型
        foreach (var product in list)
        {
            // Enum.Parse is case-sensitive here: "Consumable" parses, but "consumable" throws
            // ArgumentException out of InitIap before Initialize is reached.
            builder.AddProduct(product.ProducktId,
                (ProductType)Enum.Parse(typeof(ProductType), product.ProducktType));
        }

        // In order to initialize UnityPurchasing
        UnityPurchasing.Initialize(this, builder);
    }
    
    // ++++++ IStoreListener methods
    // Called when Unity IAP is ready to make purchases.
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        this.controller = controller;
        this.extensions = extensions;
        // The extension is fetched only to register OnDeferred, which just logs the product id.
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        // On iOS, you can capture these if you need, see OnDeferred
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
        //设置当前是否在试订阅中
        if (OnSubscribeSure != null)
        {
            // Runs after controller is assigned above, because IsSubscriptionActive reads
            // controller.products.
            OnSubscribeSure(IsSubscriptionActive());
        }

        foreach (var product in controller.products.all)
        {
            // Logs only the products the store reports as not purchasable, joining their id,
            // metadata and receipt fields with " - "; transactionID appears twice in the list.
            if (!product.availableToPurchase)
            {
                Debug.Log("ymym " + string.Join(" - " , 
                              new[] {    
                                  //ProductID
                                  product.definition.id,
                                  //交易单号
                                  product.transactionID,
                                  //标题
                                  product.metadata.localizedTitle,
                                  //描述
                                  product.metadata.localizedDescription,
                                  //货币类别
                                  product.metadata.isoCurrencyCode,
                                  //谷歌返回价格
                                  product.metadata.localizedPrice.ToString(),
                                  //谷歌返回格式化后的价格
                                  product.metadata.localizedPriceString,
                                  //收据ID
                                  product.transactionID,
                                  product.receipt
                              }));
                Debug.Log("\r\n");
            }
        }
    }
    private IAppleExtensions m_AppleExtensions;

    /// <summary>
    /// Only logs the reason; reasons missing from the switch are ignored. After a failure,
    /// controller stays null, so OnPurchaseClicked does nothing and OnSubscribeSure never fires.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("ymym Is your App correctly uploaded on the relevant publisher console?"); //不知道的应用程序
                break;
            case InitializationFailureReason.PurchasingUnavailable:// 禁用计费
                Debug.Log("ymym Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // 没货
                Debug.Log("ymym No products available for purchase!");
                break;
        }
    }

    /// <summary>
    /// Every path returns Complete, so the store treats the transaction as finished whether or not
    /// validation passed and whether or not a callback is set. A failed validation is reported only
    /// through the callback.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        //购买成功
        Debug.Log("ymym Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("ymym Receipt: " + e.purchasedProduct.receipt);
        // Only an IAPSecurityException turns this to false. Any other exception from Validate is
        // not caught here and leaves the method.
        bool validPurchase = true; // Presume valid for platforms with no R.V.
        string error = null;

        // Built for each purchase from the GooglePlayTangle and AppleTangle data and
        // Application.identifier, which the receipt's bundle id is checked against.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
            AppleTangle.Data(), Application.identifier);

        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(e.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            // Only logs each receipt's product id, date and transaction id; these values do not
            // affect the result.
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log("Receipt is valid. Contents:");
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException ex)
        {
            error = ex.Message;
            validPurchase = false;
        }

        // Without a callback, the purchase still falls through to Complete below.
        if (iapCallBack != null)
        {
            if (validPurchase)
            {
                iapCallBack(eIapResult.ok, e.purchasedProduct, null);
                return PurchaseProcessingResult.Complete;
            }
            else
            {
                iapCallBack(eIapResult.validPurchaseError, e.purchasedProduct, error);
                return PurchaseProcessingResult.Complete;
            }
        }

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Maps UserCancelled to cancel with a null error. Any other reason becomes validPurchaseError
    /// with the enum name as the error, so PaymentDeclined gives the string "PaymentDeclined".
    /// </summary>
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        if (iapCallBack != null)
        {
            if (r == PurchaseFailureReason.UserCancelled)
            {
                iapCallBack(eIapResult.cancel, item, null);
            }
            else
            {
                iapCallBack(eIapResult.validPurchaseError, item, r.ToString());
            }
        }
    }
    // --- IStoreListener methods

    public void OnPurchaseClicked(GiftIAPInfo iapInfo)
    {
        // Ignores clicks until OnInitialized has stored the controller.
        if (controller == null)
        {
            return;
        }

        var productIndex = iapInfo.product_id;
        // An id missing from the catalogue falls back to the first product. With catalogue [a, b]
        // and id "x", the purchase starts for a. With an empty catalogue, the unknown id is passed
        // on unchanged.
        if (controller.products.WithID(productIndex) == null)
        {
            var products  = controller.products.all;
            if (products.Length > 0)
            {
                productIndex = products[0].definition.id;
            }
        }
        controller.InitiatePurchase(productIndex);
    }

    private void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }

    private bool checkIfProductIsAvailableForSubscriptionManager(string receipt)
    {
        var receipt_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);
        if (!receipt_wrapper.ContainsKey("Store") || !receipt_wrapper.ContainsKey("Payload"))
        {
            Debug.Log("The product receipt does not contain enough information");
            return false;
        }
        var store = (string)receipt_wrapper["Store"];
        var payload = (string)receipt_wrapper["Payload"];

        if (payload != null)
        {
            switch (store)
            {
                case "GooglePlay":
                    {
                        var payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
                        if (!payload_wrapper.ContainsKey("json")) {
                            Debug.Log("The product receipt does not contain enough information, the 'json' field is missing");
                            return false;
                        }
                        var original_json_payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode((string)payload_wrapper["json"]);
                        if (original_json_payload_wrapper == null || !original_json_payload_wrapper.ContainsKey("developerPayload")) {
                            Debug.Log("The product receipt does not contain enough information, the 'developerPayload' field is missing");
                            return false;
                        }
                        var developerPayloadString = (string)original_json_payload_wrapper["developerPayload"];
                        var developerPayload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(developerPayloadString);
                        if (developerPayload_wrapper == null || !developerPayload_wrapper.ContainsKey("is_free_trial") || !developerPayload_wrapper.ContainsKey("has_introductory_price_trial"))
                        {
                            Debug.Log("The product receipt does not contain enough information, the product is not purchased using 1.19 or later");
                            return false;
                        }
                    }
                    break;
                case "AppleAppStore":
                case "AmazonApps":
                case "MacAppStore":
                    return true;
                default:
                    return false;
            }
        }
        else
        {
            return false;
        }
        return true;
    }
    //是否在订阅的试用期中
    public bool IsSubscriptionActive()
    {
        // Becomes true at the first product whose Google purchase data has autoRenewing equal to
        // "true"; otherwise the result stays false.
        var test = false;
        foreach (var item in controller.products.all)
        {
            // The receipt is parsed whenever it is non-null, even before hasReceipt is checked;
            // the autoRenewing test runs only when hasReceipt is also true.
            if (item.receipt != null)
            {
                GooglePurchaseData googlePurchaseData = new GooglePurchaseData(item.receipt);

                if (item.hasReceipt)
                {                    
                    Debug.Log("autoRenewing: " + googlePurchaseData.json.autoRenewing);
                    // The comparison is on exact text: "true" matches, but "True" does not, and
                    // neither does a null field left by a failed parse. On a non-match the fields
                    // are logged and the loop moves on.
                    if (googlePurchaseData.json.autoRenewing == "true")
                    {
                        test = true;
                        break;
                    }
                    Debug.Log(googlePurchaseData.json.orderId);
                    Debug.Log(googlePurchaseData.json.packageName);
                    Debug.Log(googlePurchaseData.json.productId);
                    Debug.Log(googlePurchaseData.json.purchaseTime);
                    Debug.Log(googlePurchaseData.json.purchaseState);
                    Debug.Log(googlePurchaseData.json.purchaseToken);
                }
            }
        }
        return test;
    }
    #endregion
}
