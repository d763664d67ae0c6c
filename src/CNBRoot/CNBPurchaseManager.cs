/*
 * Sorts IAP products from a config into three SKU-keyed dictionaries and wraps IapManager
 * purchases with event logging. A successful non-subscription purchase goes on to CheckOrder,
 * which verifies it on the server, tracks revenue and reports to an optional callback. A
 * subscription is tracked right away and is not sent for server verification. Subscribe takes the
 * same path as Purchase.
 */
using CNBData;

using GiftClient;
using GiftCore.Iap;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using Gift.Utils;
using XiEventSystem;

namespace CNBRoot
{
    public class CNBPurchaseManager : Singleton<CNBPurchaseManager>
    {
        public const string SkuSubscribeForWeek = "cnb_subscribe_for_week";//7 days subscribe
        public const string SkuSubscribeForMonth = "cnb_subscribe_for_month";
        public const string SkuSubscribeForYear = "cnb_subscribe_for_year";
        public const string SkuSubscribeForWeekDiscount = "cnb_subscribe_for_week_discount";//7 days subscribe
        public const string SkuSubscribeForMonthDiscount = "cnb_subscribe_for_month_discount";
        public const string SkuSubscribeForYearDiscount = "cnb_subscribe_for_year_discount";

        /// <summary>
        /// Keyed by SKU and filled by InitIapConfig.
        /// </summary>
        private Dictionary<string, GiftIAPInfo> _consumableDic = new Dictionary<string, GiftIAPInfo>();
        private Dictionary<string, GiftIAPInfo> _noAdsDic = new Dictionary<string, GiftIAPInfo>();
        private Dictionary<string, GiftIAPInfo> _subscribeDic = new Dictionary<string, GiftIAPInfo>();

        /// <summary>
        /// Called with either the server output and a default error, or a null output and the
        /// network error.
        /// </summary>
        public delegate void CheckOrderResult(PurchaseOutput success, GiftUnityNetwork.NetworkError fail);

        private enum IAPType
        {
            Consumable,
            NoAds,
            Subscribe,
        }

        public Dictionary<string, GiftIAPInfo> ConsumableDic { get => _consumableDic; private set => _consumableDic = value; }
        public Dictionary<string, GiftIAPInfo> NoAdsDic { get => _noAdsDic; private set => _noAdsDic = value; }
        public Dictionary<string, GiftIAPInfo> SubscribeDic { get => _subscribeDic; private set => _subscribeDic = value; }

        /// <summary>
        /// The checks run in order: "coins" or "diamonds" first, then "ads", then "subscribe". For
        /// example, "cnb_subscribe_for_week" lands in the subscribe dictionary. A SKU matching none
        /// of these is ignored. A null config or list does nothing, and entries are never cleared
        /// here.
        /// </summary>
        public void InitIapConfig(GiftIAPConfig config)
        {
            if (config != null && config.iap_list != null)
            {
                foreach (var info in config.iap_list)
                {
                    string sku = info.sku;
                    if (sku.Contains("coins") || sku.Contains("diamonds"))
                        DictionaryUtils.UpdateDic(ref _consumableDic, sku, info);
                    else if (sku.Contains("ads"))
                        DictionaryUtils.UpdateDic(ref _noAdsDic, sku, info);
                    else if (sku.Contains("subscribe"))
                        DictionaryUtils.UpdateDic(ref _subscribeDic, sku, info);
                }
            }
        }

        public void Purchase(GiftIAPInfo iapInfo, IapManager.IapResult purchaseResult, CheckOrderResult checkOrderResult = null)
        {

            // purchaseResult is invoked first with the raw result for every outcome, then logging
            // and verification follow.
            IapManager.Instance.PurchaseItem(iapInfo, (iapResult, product, error) =>
            {
                purchaseResult?.Invoke(iapResult, product, error);
                if (iapResult == PurchaseManager.eIapResult.ok)
                {
                    EventLogger.Instance.LogEvent("purchase", "succ", iapInfo.product_id);
                    // Subscriptions skip server verification, so checkOrderResult is never called
                    // for them.
                    if (product.definition.type != UnityEngine.Purchasing.ProductType.Subscription)
                        CheckOrder(iapInfo, checkOrderResult, product);
                    else
                    {
                        
                        // In this branch the type is Subscription, so the event is always Spend. A
                        // null currency code falls back to "USD".
                        XiEventTracker.Instance.TrackIAPEvent(product.definition.type == UnityEngine.Purchasing.ProductType.Subscription ? XiMonetizationEventEnum.Spend : XiMonetizationEventEnum.Purchase, product.definition.id, product.metadata.localizedTitle,
                decimal.ToDouble(product.metadata.localizedPrice), product.metadata.isoCurrencyCode ?? "USD", product.receipt);

                    }
                }
                else if (iapResult == PurchaseManager.eIapResult.cancel)
                {
                    EventLogger.Instance.LogEvent("purchase", "cancel", iapInfo.product_id);
                }
                else if (iapResult == PurchaseManager.eIapResult.validPurchaseError)
                {
                    // The error text is appended after an underscore, or nothing when it is null.
                    // Results other than ok, cancel and validPurchaseError log nothing.
                    EventLogger.Instance.LogEvent("purchase", "failed", iapInfo.product_id+"_"+ (error == null ? string.Empty : error));
                }
            });
        }

        public void Subscribe(GiftIAPInfo iapInfo, IapManager.IapResult purchaseResult, CheckOrderResult checkOrderResult = null)
        {

            Purchase(iapInfo, purchaseResult, checkOrderResult);

        }

        /// <summary>
        /// On success it tracks the IAP event, logs "verified" and reports price and reward count
        /// to OnGamePay. On failure it logs the error code and passes a null output with the error.
        /// </summary>
        private static void CheckOrder(GiftIAPInfo iapInfo, CheckOrderResult checkOrderResult, Product product)
        {
            IapManager.CheckOrderOnServer(product, iapInfo,
                onSuccess:
                (PurchaseOutput onSuccess )=> {
                    XiEventTracker.Instance.TrackIAPEvent(product.definition.type == UnityEngine.Purchasing.ProductType.Subscription ? XiMonetizationEventEnum.Spend : XiMonetizationEventEnum.Purchase, product.definition.id, product.metadata.localizedTitle,
                decimal.ToDouble(product.metadata.localizedPrice), product.metadata.isoCurrencyCode ?? "USD", product.receipt);

                    EventLogger.Instance.LogEvent("purchase", "verified", iapInfo.product_id);
                    EventLogger.Instance.OnGamePay(iapInfo.price, iapInfo.reward_count, 30);

                    if (checkOrderResult != null)
                        checkOrderResult(onSuccess, default(GiftUnityNetwork.NetworkError));
                }, onFail: (GiftUnityNetwork.NetworkError onFail) => {
                    EventLogger.Instance.LogEvent("purchase", "verify_failed", iapInfo.product_id + "_" + onFail.code);
                    if (checkOrderResult != null)
                        checkOrderResult(null, onFail);
                });
        }

    }
}
