/*
 * Works out which in-app purchase catalog and store layout the game shows. It takes both from the
 * remote config when that config has an IAP list, and otherwise from JSON files bundled under the
 * Android resource folder. InitIAP hands the chosen config to the purchase manager and the IAP
 * manager, and keeps the user's VIP flag in step with the subscription state that the IAP manager
 * reports back. GetStoreData filters the catalog by sku text for one store type. GetStoreItemOrder
 * and SetNextStoreUIParam share a persisted layout index: the first picks a layout with it, and
 * the second advances it after a purchase.
 */
namespace CNBData
{
    using GiftClient;
    using GiftCore.Iap;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using UnityEngine;

    public class CNBIapStoreManager : Singleton<CNBIapStoreManager>
    {
        private const string UNITY_CNB_STORE_UI_PARAM_INDEX = "UNTIY_CNB_STORE_UI_PARAM_INDEX";

        /// <summary>
        /// Persisted through CNBPrefsHelper and defaulting to 0 on a fresh install. The code here
        /// only ever sets it to a value from 0 to 4, and GetStoreItemOrder uses it directly as a
        /// list index. Each layout list in the config therefore needs at least as many entries as
        /// the highest index reached.
        /// </summary>
        public int StoreUIParamIndex
        {
            get
            {
                return Singleton<CNBPrefsHelper>.Instance.GetValue<int>("UNTIY_CNB_STORE_UI_PARAM_INDEX", 0);
            }
            set
            {
                Singleton<CNBPrefsHelper>.Instance.SaveValue<int>("UNTIY_CNB_STORE_UI_PARAM_INDEX", value);
            }
        }

        public CNBIapStoreManager()
        {
        }

        public void InitIAP()
        {
            GiftIAPConfig config = this.GiftIapConfig();
            Singleton<CNBRoot.CNBPurchaseManager>.Instance.InitIapConfig(config);
            // The callback maps the subscription flag to 1 or 0 and contacts the server only when
            // that differs from the cached user's vip_user. It updates the subscribe manager's
            // IsSubscribing flag on every call.
            MonoSingleton<IapManager>.Instance.InitIap(config, delegate (bool inSubscribtion) {
                int vipState = inSubscribtion ? 1 : 0;
                if (vipState != Singleton<GiftUserInfoCache>.Instance.CurrentUser.vip_user)
                {
                    Client.UpdateCurrentUserVIPState(vipState, null, null);
                }
                MonoSingleton<FennoTro.CNBSubscribeVIPManager>.Instance.IsSubscribing = inSubscribtion;
            });
        }

        public List<GiftIAPInfo> GetStoreData(StoreType storeType)
        {
            return this.InitIapConfig(storeType);
        }

        public List<GiftStoreIapUIParams> GetStoreItemOrder(StoreType storeType)
        {
            // A player still on layout 0 after game day 3 is moved to layout 1 for good, because
            // the change is saved. For example, index 0 on day 4 becomes 1 before the lookup.
            if ((this.StoreUIParamIndex == 0) && (Singleton<CNBDataMananger>.Instance.GameDay > 3))
            {
                this.StoreUIParamIndex = 1;
            }
            // There is no bounds check here, so an index larger than the chosen layout list
            // throws.
            return this.CreateStoreUIParam(this.GiftUIParams(), storeType)[this.StoreUIParamIndex];
        }

        private List<GiftIAPInfo> InitIapConfig(StoreType storeType)
        {
            GiftIAPConfig iapConfig = this.GiftIapConfig();
            return this.CreateStoreItem(iapConfig, storeType);
        }

        private GiftIAPConfig GiftIapConfig()
        {
            GiftRemoteConfig remoteConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig;
            if ((remoteConfig != null) && ((remoteConfig.iap_config != null) && (remoteConfig.iap_config.iap_list != null)))
            {
                return remoteConfig.iap_config;
            }
            return this.CreateLocalIapConfig();
        }

        private GiftUIParamsConfig GiftUIParams()
        {
            GiftRemoteConfig remoteConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig;
            // The remote UI params are taken under the same condition as the remote IAP config. As
            // a result, the catalog and the layouts come from the same source.
            if ((remoteConfig != null) && ((remoteConfig.iap_config != null) && (remoteConfig.iap_config.iap_list != null)))
            {
                return remoteConfig.ui_params_config;
            }
            return this.CreateLocalIapUIParams();
        }

        /// <summary>
        /// Matches by substring, so any sku containing "coins" or "diamonds" is included. Null
        /// entries are skipped, and the result is an empty list when the config is null or has no
        /// items.
        /// </summary>
        private List<GiftIAPInfo> CreateStoreItem(GiftIAPConfig iapConfig, StoreType storeType)
        {
            List<GiftIAPInfo> list = new List<GiftIAPInfo>();
            if ((iapConfig != null) && (iapConfig.iap_list.Count > 0))
            {
                foreach (GiftIAPInfo info in iapConfig.iap_list)
                {
                    if (info != null)
                    {
                        switch (storeType)
                        {
                            case StoreType.Coin:
                                if (info.sku.Contains("coins"))
                                {
                                    list.Add(info);
                                }
                                break;

                            case StoreType.Diamond:
                                if (info.sku.Contains("diamonds"))
                                {
                                    list.Add(info);
                                }
                                break;
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the list of alternative layouts for the store type, indexed by
        /// StoreUIParamIndex, or null for any other type.
        /// </summary>
        private List<List<GiftStoreIapUIParams>> CreateStoreUIParam(GiftUIParamsConfig storeUIParams, StoreType storeType)
        {
            switch (storeType)
            {
                case StoreType.Coin:
                    return storeUIParams.store_iap_list_coin;

                case StoreType.Diamond:
                    return storeUIParams.store_iap_list_diamond;
            }
            return null;
        }

        private GiftIAPConfig CreateLocalIapConfig()
        {
            string platfrom = "Android";
            TextAsset asset = Resources.Load("Data/" + platfrom + "/local_iap_config") as TextAsset;
            if (asset != null)
            {
                GiftIAPConfig config2 = LitJson.JsonMapper.ToObject<GiftIAPConfig>(asset.text);
                // Each bundled item is flagged local_data so later code can tell fallback items
                // from remote ones.
                config2.iap_list.ForEach(delegate (GiftIAPInfo info) {
                    info.local_data = true;
                });
                return config2;
            }
            // A missing resource yields null, and CreateStoreItem then returns an empty list.
            return null;
        }

        private GiftUIParamsConfig CreateLocalIapUIParams()
        {
            string platfrom = "Android";
            TextAsset asset = Resources.Load("Data/" + platfrom + "/local_iap_ui_param") as TextAsset;
            if (asset != null)
            {
                return LitJson.JsonMapper.ToObject<GiftUIParamsConfig>(asset.text);
            }
            return null;
        }

        public void SetNextStoreUIParam(double price)
        {
            price = (float)price; // compared as the float limits and sku prices below
            // Index 4 is final: once reached, purchases no longer change the layout.
            if (this.StoreUIParamIndex != 4)
            {
                if ((this.StoreUIParamIndex == 0) || (this.StoreUIParamIndex == 1))
                {
                    // The two limits are the float values of 9.99 and 39.99. For example, a 4.99
                    // purchase on layout 0 or 1 moves to 2, 19.99 moves to 3, and 49.99 moves to
                    // 4.
                    if (price <= 9.989999771118164)
                    {
                        this.StoreUIParamIndex = 2;
                    }
                    else if ((price > 9.989999771118164) && (price < 39.9900016784668))
                    {
                        this.StoreUIParamIndex = 3;
                    }
                    else if (price >= 39.9900016784668)
                    {
                        this.StoreUIParamIndex = 4;
                    }
                }
                else if (price >= float.Parse(this.GetStoreItemOrder(StoreType.Diamond)[3].sku.Split(new char[] {'_'})[3], CultureInfo.InvariantCulture))
                {
                    // Reached only from index 2 or 3, when the price is at least the number in the
                    // fourth underscore-separated field of the fourth diamond sku in the current
                    // layout. The index then rises by one step, so 2 goes to 3 and 3 goes to 4.
                    int num = this.StoreUIParamIndex + 1;
                    this.StoreUIParamIndex = num;
                }
            }
        }

        /// <summary>
        /// A linear search for an exact sku match over whichever config GiftIapConfig picks. It
        /// returns the first match, or null when nothing matches or no config loads.
        /// </summary>
        public GiftIAPInfo GetIapInfoBuySku(string skuParam)
        {
            GiftIAPConfig config = this.GiftIapConfig();
            if ((config != null) && (config.iap_list != null))
            {
                foreach (GiftIAPInfo info in config.iap_list)
                {
                    if (info.sku == skuParam)
                    {
                        return info;
                    }
                }
            }
            return null;
        }

        public enum StoreType
        {
            Diamond,
            Coin
        }
    }
}
