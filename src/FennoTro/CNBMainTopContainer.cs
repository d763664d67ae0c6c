/*
 * Runs the main screen's top bar: the settings, map background and remove-ads buttons. Start wires
 * the first two buttons and sets up the no-ads button. It then listens for diamond and no-ad
 * status events, VIP subscription changes, and the OnUnlockNewCannon and OnGetRemoteConfig
 * notifications, and OnDestroy removes all of them. The no-ads button begins with a listener that
 * only shows a connection message. InitNoAdIcon swaps that listener for a purchase listener once
 * remote config and product info are available, so the remote config notification calls it again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ValtaNo;
using CNBWindow;
using CNBData;
using BelmeRix;
using CNBRoot;
using DG.Tweening;
using GiftClient;
using UnityEngine.Events;
using Hashtable = System.Collections.Hashtable;

namespace FennoTro
{
    public class CNBMainTopContainer : MonoBehaviour
    {
        [SerializeField] private Button settingBtn;
        [SerializeField] private Button gameBGBtn;
        [SerializeField] private Button noAdBtn;

        [SerializeField] private GameObject leftSpan;
        [SerializeField] private GameObject topSpan;

        private float _timeMark;

        void Start()
        {
            settingBtn.onClick.AddListener(() =>
            {
                Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "settings");
                CNBTopWindow.Instance.ShowView("CNBSettingView");
            });
            gameBGBtn.onClick.AddListener(() =>
            {
                // All three flags are posted as false before the transition starts.
                var data = new Hashtable();
                data.Add("HideCoinsAdd", false);
                data.Add("DiamondAddStatu", false);
                data.Add("WithAnim", false);
                NotificationCenter.DefaultCenter.PostNotification(this,
                    BelmeRixNotificationConst.OnUserPackageShowStateChange, data);
                Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "background");
                // The store opens inside the transition's callback, on the map skin type, rather
                // than at once.
                CNBTransitionMask.Instance.PlayOnce(() => { ShowStoreView(CNBStoreItem.SkinType.Map); }, null);
            });

            InitNoAdIcon();

            OnDiamondChange();
            CNBDataMananger.Instance.OnDiamondChange += OnDiamondChange;
            CNBDataMananger.Instance.OnNoAdStatuChange += OnNoAdStatuChange;
            CNBSubscribeVIPManager.Instance.OnSubscriptionStatuChange += OnNoAdStatuChange;
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnUnlockNewCannon);
            NotificationCenter.DefaultCenter.AddObserver(this, "OnGetRemoteConfig");
        }

        public void Dismiss()
        {
            leftSpan.GetComponent<CNBInOutAnim>().Dismiss();
            topSpan.GetComponent<CNBInOutAnim>().Dismiss();
        }

        private void OnDestroy()
        {
            CNBDataMananger.Instance.OnDiamondChange -= OnDiamondChange;
            CNBDataMananger.Instance.OnNoAdStatuChange -= OnNoAdStatuChange;
            CNBSubscribeVIPManager.Instance.OnSubscriptionStatuChange -= OnNoAdStatuChange;
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnUnlockNewCannon);
            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnGetRemoteConfig");
        }


        private void OnUnlockNewCannon()
        {
        }

        private void OnDiamondChange()
        {
        }

        private void InitNoAdIcon()
        {
            if (noAdBtn == null)
            {
                return;
            }

            // The button is visible only while the user has not bought no-ads.
            if (!CNBDataMananger.Instance.isNoAds)
            {
                noAdBtn.gameObject.SetActive(true);
            }
            else
            {
                noAdBtn.gameObject.SetActive(false);
            }

            // Fallback listener: a press shows the internet loading view set up with a no-internet
            // message.
            noAdBtn.onClick.AddListener(() =>
            {
                Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "remove_ads");
                var loading = Singleton<CNBTopWindow>.Instance.ShowView("CNBInternetLoadingView");
                loading.GetComponent<CNBInternetLoadingView>().ShowLoading();
                loading.GetComponent<CNBInternetLoadingView>().Init("OOPS!", "No internet connection.");
                loading.GetComponent<CNBInternetLoadingView>().AutoOpenTip(2f);
            });
            // The purchase path needs both the remote config and the product info. If either is
            // missing, the fallback listener stays in place.
            if (noAdBtn == null || Singleton<GiftConfigCache>.Instance.RemoteConfig == null)
            {
                return;
            }

            var iapInfo = Singleton<CNBIapStoreManager>.Instance.GetIapInfoBuySku("cnb_no_ads_2.99");
            if (iapInfo == null)
            {
                return;
            }

            // Clears the fallback listener so that a press starts only the purchase.
            noAdBtn.onClick.RemoveAllListeners();
            noAdBtn.onClick.AddListener(() =>
            {
                Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "remove_ads");

                Singleton<CNBPurchaseManager>.Instance.Purchase(iapInfo, (result, product, error) =>
                {
                    if (result == PurchaseManager.eIapResult.ok)
                    {
                        // On a successful purchase, the no-ads flag is set locally and the
                        // purchase is uploaded. The upload's success and failure callbacks do
                        // nothing.
                        Singleton<CNBDataMananger>.Instance.isNoAds = true;
                        var request = new LoadUserNoAdPurchaseDataConfig();
                        request.is_Purchase_NoAds = true;
                        Client.UploadUserData(request, (onSuccess) => { }, (onFail) => { }, true);
                    }
                }, null);
            });
        }

        private void ShowStoreView(CNBStoreItem.SkinType type)
        {
            var storeView = CNBNormalWindow.Instance.ShowView("StoreView/CNBStoreView");
            storeView.GetComponent<CNBStoreView>().Init(type);
        }

        /// <summary>
        /// Shared by the data manager's no-ad event and the VIP subscription event; a value of true
        /// hides the button.
        /// </summary>
        private void OnNoAdStatuChange(bool isNoAd)
        {
            if (noAdBtn != null)
            {
                noAdBtn.gameObject.SetActive(!isNoAd);
            }
        }

        private void OnGetRemoteConfig()
        {
            InitNoAdIcon();
        }
    }
}
