/*
 * Builds the store screen. Awake finds the back button, the scroll view and the content root, and
 * loads the title, scroll and item prefabs. Start logs the open, then adds a title followed by an
 * item scroll for each type in storeTypes, diamonds first and then coins. It can also scroll
 * straight to the bottom. The back button plays a transition, can post a user-package
 * notification, closes this view and calls OnClickBackBtn.
 */
using System;
using System.Collections.Generic;
using CNBData;
using BelmeRix;
using CNBWindow;
using CNBRoot;
using ZalleZa;
using DG.Tweening;
using GiftClient;
using GiftUnityNetwork;
using GiftCore.Iap;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBDiamondStoreView : MonoBehaviour
    {
        Dictionary<string, GameObject> _allObjects;

        Transform viewContent;

        Button backBtn;

        const string itemPrefabPath = "StoreView/CNBDiamondStoreItem";
        const string iapTitlePath = "StoreView/CNBIAPTitleContainer";
        const string iapScrollPath = "StoreView/CNBIAPItemScroll";
        GameObject itemPre;
        GameObject titlePre;
        GameObject scrollPre;

        GameObject noConnectUI;


        /// <summary>
        /// This order sets the section order on screen, so coins are the last section.
        /// </summary>
        List<CNBIapStoreManager.StoreType> storeTypes = new List<CNBIapStoreManager.StoreType>
        {
            CNBIapStoreManager.StoreType.Diamond,
            CNBIapStoreManager.StoreType.Coin
       };

        ScrollRect viewScroll;

        bool ShouldMoveToCoinView;

        /// <summary>
        /// Must be called before Start runs, because Start reads the flag only once.
        /// </summary>
        public void MoveToCoinView()
        {
            ShouldMoveToCoinView = true;
        }


        public System.Action OnClickBackBtn;

        string _logId = "iap_store";

        /// <summary>
        /// When true, closing posts HideCoinsAdd, DiamondAddStatu and WithAnim, all set to true.
        /// </summary>
        public bool ShowUserPackageAdd = true;


        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);

            backBtn = _allObjects["BackBtn"].GetComponent<Button>();

            viewContent = _allObjects["ViewContent"].transform;

            viewScroll = _allObjects["ViewScroll"].GetComponent<ScrollRect>();

            itemPre = AssetUtils.GetView(itemPrefabPath);
            titlePre = AssetUtils.GetView(iapTitlePath);
            scrollPre = AssetUtils.GetView(iapScrollPath);

        }

        void Start()
        {
            Singleton<EventLogger>.Instance.LogEvent(_logId, "action", "show");
            var storeUIParamIndex = Singleton<CNBIapStoreManager>.Instance.StoreUIParamIndex;
            // The index is logged as a letter: 0 becomes A (code 65), and 1 becomes B.
            Singleton<EventLogger>.Instance.LogEvent("shop_new", "item", Convert.ToChar(storeUIParamIndex + 65).ToString());
            backBtn.onClick.AddListener(OnBackClick);

            foreach (var singleType in storeTypes)
            {
                CreatSingleStore(singleType);
            }

            if (ShouldMoveToCoinView)
            {
                // Forces a layout pass, so the sections just added have their heights before the
                // position is set. A value of 0 is the bottom of a vertical ScrollRect, which is
                // where the coin section sits.
                Canvas.ForceUpdateCanvases();
                viewScroll.verticalNormalizedPosition = 0;
            }

        }

        void OnBackClick()
        {
            Singleton<EventLogger>.Instance.LogEvent(_logId, "action", "close");
            // All the closing work runs inside the transition callback, so the view stays open
            // until the mask invokes it.
            MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
            {
                if (ShowUserPackageAdd)
                {
                    Hashtable data = new Hashtable()
                    {
                        {"HideCoinsAdd",true },
                        {"DiamondAddStatu",true },
                        {"WithAnim",true }
                    };
                    NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, data);
                }
                Singleton<CNBTopWindow>.Instance.CloseView("StoreView/CNBDiamondStoreView");

                if (OnClickBackBtn != null)
                {
                    OnClickBackBtn();
                }
            }, null);
        }

        /// <summary>
        /// Instantiation order sets the sibling order, so each title sits directly above its own
        /// item scroll.
        /// </summary>
        private void CreatSingleStore(CNBIapStoreManager.StoreType curType)
        {
            CNBIAPTitleContainer Title = Instantiate(titlePre, viewContent).GetComponent<CNBIAPTitleContainer>();
            Title.CreatTitle(curType);

            CNBIAPItemScroll scroll = Instantiate(scrollPre, viewContent).GetComponent<CNBIAPItemScroll>();
            scroll.CreatScroll(curType, itemPre);
        }


    }
}
