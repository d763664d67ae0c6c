/*
 * Wraps a PurchaseManager that Awake adds to this same game object, so InitIap and PurchaseItem
 * work only after Awake has run. InitIap passes the store config and the subscription callback on.
 * PurchaseItem registers the caller's result handler, then starts the purchase.
 */
using System;
using GiftClient;
using GiftUnityNetwork;
using UnityEngine.Purchasing;

namespace GiftCore.Iap
{
    /// <summary>
    /// Drives the PurchaseManager on its own object: store start-up, purchases, and the server's
    /// order check.
    /// </summary>
    public class IapManager : MonoSingleton<IapManager>
    {
        public delegate void IapResult(PurchaseManager.eIapResult result, Product product, string error);

        private PurchaseManager purchaseManager;

        private void Awake()
        {
            purchaseManager = gameObject.AddComponent<PurchaseManager>();
        }

        public void InitIap(GiftIAPConfig iapConfig, Action<bool> inSubscription)
        {
            purchaseManager.OnSubscribeSure = inSubscription;
            purchaseManager.InitIap(iapConfig);
        }

        public void PurchaseItem(GiftIAPInfo iapInfo, IapResult result)
        {
            // The handler is set before the purchase starts and is replaced by each later
            // purchase, so results reach this call's handler.
            purchaseManager.SetIapResult(result.Invoke);
            purchaseManager.OnPurchaseClicked(iapInfo);
        }

        public static void CheckOrderOnServer(Product product, GiftIAPInfo iapInfo, RequestSuccess<PurchaseOutput> onSuccess, RequestFail onFail)
        {
            Client.CheckOrder(product.definition.id, product.receipt, onSuccess, onFail);
        }
    }
}
