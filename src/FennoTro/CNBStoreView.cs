/*
 * Drives the store screen where the player browses cannon, bullet and map skins, buys locked ones
 * with coins or diamonds, and equips owned ones. Awake resolves named child objects and
 * components, and Init wires the buttons and toggles. Turning a toggle on rebuilds the scrolling
 * item list for that skin type through ChangeStoreType. Each later scroll refreshes the bottom
 * panel for whichever item sits at the list's current index. Every purchase, equip and
 * subscription check reads that same current item through curStoreItem, so the list must be built
 * before any of them run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CNBData;
using CNBWindow;
using BelmeRix;
using ZalleZa;
using CNBRoot;
using CNBEventLgger;

namespace FennoTro
{
    /// <summary>
    /// Must sit on the store view root, whose descendants carry the object names that Awake looks
    /// up by key.
    /// </summary>
    public class CNBStoreView : MonoBehaviour
    {
        #region Property

        /// <summary>
        /// Set to true only by the VIP view's AfterGetVIP callback; ExitView reads it to decide
        /// whether to open the next queued main-view window.
        /// </summary>
        public bool ShowVipRewardView;
        /// <summary>
        /// Resource path of the item prefab that ChangeStoreType instantiates once per skin entry.
        /// </summary>
        public const string storeItemPrePath = "StoreView/CNBStoreItem";
        private const string buyBtnImgPath = "StoreView/cnb_store_comfir_btn";
        /// <summary>
        /// Colour for the label of a toggle that is off; a toggle that is on gets a white label
        /// instead.
        /// </summary>
        private const string textBlueColor = "#6FC1FFFF";
        private const string btnOnColor = "#01D5FFFF";
        private const string btnOffColor = "#1A6FB2FF";

        /// <summary>
        /// Sprite for the confirm button while the current item is still locked or needs a
        /// subscription.
        /// </summary>
        private Sprite buyBtnImg;
        /// <summary>
        /// Sprite for an owned item's confirm button, also used for the map confirm button when the
        /// map is unlocked.
        /// </summary>
        private Sprite hasBoughtImg;
        /// <summary>
        /// Sprite for the map confirm button while the selected map is locked.
        /// </summary>
        private Sprite mapFalseBtnImg;

        /// <summary>
        /// Keyed by GameObject name, so every lookup in Awake needs a child with exactly that name.
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;
        /// <summary>
        /// Parent of the instantiated list items; a child's sibling index is the index that
        /// storeList.Index refers to.
        /// </summary>
        private Transform content;
        private CNBScrollContent storeList;
        private GameObject itemPre;
        private GameObject boughtBtnStatu;
        private GameObject mapComfir;
        private GameObject cannonDes;
        private Text titleText;
        private Text priceCount;
        private Text cannonText;
        private Text bulletText;
        private Text mapText;
        private Button comfirBtn;
        private Button mapComfirBtn;
        private Button mapTipBtn;
        private Button backBtn;
        private Toggle cannonToggle;
        private Toggle bulletToggle;
        private Toggle mapToggle;
        private Image coinIcon;

        /// <summary>
        /// Written only by ChangeStoreType; it tells OnScrollValueChange and the purchase path
        /// which skin type the list is showing.
        /// </summary>
        private CNBStoreItem.SkinType curStoreType;

        private CNBStoreItem curStoreItem
        {
            get
            {
                // Resolved on every access, so after a rebuild it returns the new child at the
                // same index; storeList.Index must be within content's child count or GetChild
                // fails.
                return content.GetChild(storeList.Index).GetComponent<CNBStoreItem>();
            }
        }
        #endregion

        #region Unity LifeCycle

        void Awake()
        {
            // All later lookups depend on this dictionary, so it has to be built first.
            _allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);

            content = _allObjects["Content"].transform;
            boughtBtnStatu = _allObjects["HasBought"];
            mapComfir = _allObjects["MapComfir"];

            storeList = _allObjects["StoreList"].GetComponent<CNBScrollContent>();
            comfirBtn = _allObjects["ComfirBtn"].GetComponent<Button>();
            mapComfirBtn = _allObjects["MapComfirBtn"].GetComponent<Button>();
            mapTipBtn = _allObjects["TipBtn"].GetComponent<Button>();
            backBtn = _allObjects["BackBtn"].GetComponent<Button>();

            titleText = _allObjects["TitleText"].GetComponent<Text>();
            priceCount = _allObjects["coinNum"].GetComponent<Text>();
            cannonText = _allObjects["cannonText"].GetComponent<Text>();
            bulletText = _allObjects["bulletText"].GetComponent<Text>();
            mapText = _allObjects["mapText"].GetComponent<Text>();

            cannonDes = _allObjects["CannonDes"];

            cannonToggle = _allObjects["CannonBtn"].GetComponent<Toggle>();
            bulletToggle = _allObjects["BulletBtn"].GetComponent<Toggle>();
            mapToggle = _allObjects["SkinBtn"].GetComponent<Toggle>();

            coinIcon = _allObjects["coinIcon"].GetComponent<Image>();

            itemPre = AssetUtils.GetView(storeItemPrePath);
            buyBtnImg = CNBSpriteLoadHelper.LoadSprite("StoreView", "cnb_store_comfir_btn");
            hasBoughtImg = CNBSpriteLoadHelper.LoadSprite("DailyTasks", "cnb_dailyTask_claim");
            mapFalseBtnImg = CNBSpriteLoadHelper.LoadSprite("MainView", "update_btn_not_enough");

            // From now on, every scroll movement refreshes the price and button panel for the item
            // under the current index.
            storeList.GetComponent<ScrollRect>().onValueChanged.AddListener(OnScrollValueChange);

            // Paired with the unsubscribe in OnDestroy so the manager does not keep calling back
            // into a destroyed view.
            CNBSubscribeVIPManager.Instance.OnSubscriptionStatuChange += OnSubscriptionStatuChange;
        }

        void OnDestroy()
        {
            CNBSubscribeVIPManager.Instance.OnSubscriptionStatuChange -= OnSubscriptionStatuChange;
        }
        #endregion
        #region Public Method
        public void Init(CNBStoreItem.SkinType type)
        {
            // The argument is overwritten here, so the switch below always turns on the map
            // toggle, whatever the caller passed.
            type = CNBStoreItem.SkinType.Map;
            backBtn.onClick.AddListener(ExitView);
            // The lambda reads curStoreType at click time, so the button acts on whichever tab is
            // showing when it is pressed.
            comfirBtn.onClick.AddListener(() => { RefreshComfirBtn(curStoreType); });
            mapComfirBtn.onClick.AddListener(ChooseMap);
            // curStoreItem is read at click time, so the tip button always passes the item
            // currently under the index.
            mapTipBtn.onClick.AddListener(() => OnItemClick(curStoreItem));

            cannonToggle.onValueChanged.AddListener(delegate (bool isOn)
            {
                RefreshTopUI(isOn, "Choose Cannon", CNBStoreItem.SkinType.Cannon, cannonText, cannonToggle.GetComponent<Image>());
            });

            bulletToggle.onValueChanged.AddListener(delegate (bool isOn)
            {
                RefreshTopUI(isOn, "Choose Bullet", CNBStoreItem.SkinType.Bullet, bulletText, bulletToggle.GetComponent<Image>());
            });

            mapToggle.onValueChanged.AddListener(delegate (bool isOn)
            {
                RefreshTopUI(isOn, "Choose Skin", CNBStoreItem.SkinType.Map, mapText, mapToggle.GetComponent<Image>());
            });

            // Setting isOn raises onValueChanged only if the value actually changes; that runs
            // RefreshTopUI and builds the list before curStoreItem is read below.
            switch (type)
            {
                case CNBStoreItem.SkinType.Cannon: cannonToggle.isOn = true; break;
                case CNBStoreItem.SkinType.Bullet: bulletToggle.isOn = true; break;
                case CNBStoreItem.SkinType.Map: mapToggle.isOn = true; break;
            }

            // Needs a built list, because curStoreItem reads a child of content.
            CannonDesRefreshText(curStoreItem.CurItemSkinBean);
        }
        #endregion

        #region Private Method

        private void ChangeStoreType(CNBStoreItem.SkinType type)
        {
            curStoreType = type;
            // The count is captured once, and DestroyImmediate removes child 0 at once, so each
            // pass deletes the next remaining item. With a deferred Destroy, GetChild(0) would
            // return the same object every time and the old items would stay beside the new ones.
            for (int i = 0, iMax = content.childCount; i < iMax; i++)
            {
                DestroyImmediate(content.GetChild(0).gameObject);
            }
            // The cannon stat description only makes sense for cannons, so it is hidden on the
            // other tabs.
            cannonDes.SetActive(curStoreType == CNBStoreItem.SkinType.Cannon);
            switch (type)
            {
                case CNBStoreItem.SkinType.Map:
                    Dictionary<int, CNBBackgroundConditionModel> mapDic = Singleton<CNBSkinManager>.Instance.MapConditionDic;
                    // Maps use their own confirm panel rather than the buy button, so the buy
                    // button is hidden.
                    SetBtnStatu(false);
                    foreach (KeyValuePair<int, CNBBackgroundConditionModel> kv in mapDic)
                    {
                        GameObject item = Instantiate(itemPre, content);
                        CNBStoreItem storeItem = item.GetComponent<CNBStoreItem>();
                        storeItem.CurItemSkinBean = new CNBStoreItem.StoreSkinBean
                        {
                            SkinType = type,
                            ID = kv.Value.ID,
                            Name = kv.Value.Name,
                            Type = kv.Value.Type,
                            UnlockNumber = kv.Value.UnlockNumber,
                            Description = kv.Value.Description,
                            HasUnlock = Singleton<CNBSkinManager>.Instance.UnlockedSkinIdList.Contains(kv.Value.ID),
                            OnClick = delegate (CNBStoreItem CurItem)
                            {
                                // Clicking an item makes it current by moving the list index to
                                // its position among the content children, then scrolls it into
                                // view.
                                storeList.Index = CurItem.gameObject.transform.GetSiblingIndex();
                                storeList.MoveScroll();
                            }
                        };
                    }
                    break;
                case CNBStoreItem.SkinType.Cannon:
                    // Only cannons in the manager's show-in-store dictionary get an item.
                    Dictionary<int, CNBCannonConditionModel> cannonDic = Singleton<CNBSkinManager>.Instance.CannonShowInStoreDic;
                    SetBtnStatu(true);
                    foreach (KeyValuePair<int, CNBCannonConditionModel> kv in cannonDic)
                    {
                        GameObject item = Instantiate(itemPre, content);
                        CNBStoreItem storeItem = item.GetComponent<CNBStoreItem>();
                        // Cannon beans also carry the stat bonuses that CannonDesRefreshText turns
                        // into text.
                        storeItem.CurItemSkinBean = new CNBStoreItem.StoreSkinBean
                        {
                            SkinType = type,
                            ID = kv.Value.ID,
                            Name = kv.Value.Name,
                            Type = kv.Value.Type,
                            UnlockNumber = kv.Value.UnlockNumber,
                            FireSpeedProperty = kv.Value.FireSpeed,
                            FirePowerProperty = kv.Value.FirePower,
                            CoinsProperty = kv.Value.Coins,
                            HasUnlock = Singleton<CNBSkinManager>.Instance.UnlockedSkinIdList.Contains(kv.Value.ID),
                            OnClick = delegate (CNBStoreItem CurItem)
                            {
                                storeList.Index = CurItem.gameObject.transform.GetSiblingIndex();
                                storeList.MoveScroll();
                            }
                        };
                    }
                    break;
                case CNBStoreItem.SkinType.Bullet:
                    Dictionary<int, CNBBulletConditionModel> bulletDic = Singleton<CNBSkinManager>.Instance.BulletConditionDic;
                    SetBtnStatu(true);
                    foreach (KeyValuePair<int, CNBBulletConditionModel> kv in bulletDic)
                    {
                        GameObject item = Instantiate(itemPre, content);
                        CNBStoreItem storeItem = item.GetComponent<CNBStoreItem>();
                        // Bullet beans set no Type or UnlockNumber, because the bullet price comes
                        // from the shared CurrentBulletPrice and not from each item.
                        storeItem.CurItemSkinBean = new CNBStoreItem.StoreSkinBean
                        {
                            SkinType = type,
                            ID = kv.Value.ID,
                            Name = kv.Value.Name,
                            HasUnlock = Singleton<CNBSkinManager>.Instance.UnlockedSkinIdList.Contains(kv.Value.ID),
                            OnClick = delegate (CNBStoreItem CurItem)
                            {
                                storeList.Index = CurItem.gameObject.transform.GetSiblingIndex();
                                storeList.MoveScroll();
                            }

                        };
                    }
                    break;

            }
            storeList.curStore = type;
            // storeList is told the type and re-initialised only after all items exist, so it sees
            // the full child list.
            storeList.Init();
            // Refreshes the panel for the initial index straight away instead of waiting for the
            // first scroll; the position argument is ignored.
            OnScrollValueChange(Vector2.zero);
        }
        //刷新上面ui的方法
        private void RefreshTopUI(bool isOn, string title, CNBStoreItem.SkinType type, Text targetText, Image targetBtn)
        {
            // Only the toggle being switched on rebuilds the list and sets the title; the toggle
            // being switched off only changes its colours.
            if (isOn)
            {
                ChangeStoreType(type);
                targetText.color = Color.white;
                targetBtn.color = ColorUtil.HexToColor(btnOnColor);
                titleText.text = title;
            }
            else
            {
                targetText.color = ColorUtil.HexToColor(textBlueColor);
                targetBtn.GetComponent<Image>().color = ColorUtil.HexToColor(btnOffColor);
            }
        }

        /// <summary>
        /// The scroll position is not used; the panel always follows the item at storeList.Index.
        /// </summary>
        private void OnScrollValueChange(Vector2 pos)
        {
            switch (curStoreType)
            {
                case CNBStoreItem.SkinType.Cannon:
                    // A cannon's price is its own UnlockNumber, and its stat text is refreshed
                    // too.
                    RefreshStorePrice(curStoreItem.CurItemSkinBean.UnlockNumber);
                    CannonDesRefreshText(curStoreItem.CurItemSkinBean);
                    break;
                case CNBStoreItem.SkinType.Bullet:
                    // Every bullet shows the same shared price, which doubles after each bullet
                    // purchase.
                    RefreshStorePrice(Singleton<CNBDataMananger>.Instance.CurrentBulletPrice);
                    break;
                case CNBStoreItem.SkinType.Map:
                    // A locked map disables the confirm button, so ChooseMap can only run for a
                    // map that is already unlocked.
                    if (!curStoreItem.CurItemSkinBean.HasUnlock)
                    {
                        mapComfirBtn.interactable = false;
                        mapComfirBtn.GetComponent<Image>().sprite = mapFalseBtnImg;
                    }
                    else
                    {
                        mapComfirBtn.interactable = true;
                        mapComfirBtn.GetComponent<Image>().sprite = hasBoughtImg;
                    }
                    break;

            }
        }

        /// <summary>
        /// 刷新价格显示
        /// </summary>
        private void RefreshStorePrice(int price)
        {
            CNBStoreItem.StoreSkinBean skinBean = curStoreItem.CurItemSkinBean;

            // The VIP cannon is never bought with currency; its state depends only on the
            // subscription.
            if (skinBean.ID == CNBSubscribeVIPManager.Instance.VipCannonID)
            {
                if (!CNBSubscribeVIPManager.Instance.IsSubscribing)
                {
                    boughtBtnStatu.GetComponent<Text>().text = "SUPER";
                    boughtBtnStatu.SetActive(true);
                    priceCount.gameObject.SetActive(false);
                    comfirBtn.GetComponent<Image>().sprite = buyBtnImg;
                }
                else
                {
                    // While subscribed, the VIP cannon is flagged as unlocked so the equip path
                    // treats it as owned.
                    skinBean.HasUnlock = true;
                    boughtBtnStatu.GetComponent<Text>().text = "OK";
                    boughtBtnStatu.SetActive(true);
                    priceCount.gameObject.SetActive(false);
                    comfirBtn.GetComponent<Image>().sprite = hasBoughtImg;
                }
            }
            else
            {
                if (skinBean.HasUnlock)
                {
                    boughtBtnStatu.GetComponent<Text>().text = "OK";
                    boughtBtnStatu.SetActive(true);
                    priceCount.gameObject.SetActive(false);
                    comfirBtn.GetComponent<Image>().sprite = hasBoughtImg;
                }
                else
                {
                    boughtBtnStatu.SetActive(false);
                    priceCount.gameObject.SetActive(true);
                    priceCount.text = Singleton<CNBDataMananger>.Instance.NumberFormat(price);
                    comfirBtn.GetComponent<Image>().sprite = buyBtnImg;
                    // A Type of 2 means the price is in diamonds and shows the diamond icon; any
                    // other value shows the coin icon.
                    coinIcon.sprite = CNBSpriteLoadHelper.LoadSprite("MainView", skinBean.Type == 2 ? "cnb_diamonds_main_icon" : "coins_main_icon");
                }
            }




        }

        /// <summary>
        /// 刷新购买/使用按钮
        /// </summary>
        private void RefreshComfirBtn(CNBStoreItem.SkinType type)
        {

            switch (type)
            {
                case CNBStoreItem.SkinType.Cannon:
                    // The price goes in by ref, but the value UnlockNewSkin doubles is discarded
                    // after the call, so cannon prices stay as configured.
                    int cannonPrice = curStoreItem.CurItemSkinBean.UnlockNumber;
                    OnClickComfirBtn(ref cannonPrice, "action", "cannon_", CNBPropItemType.cannon, curStoreItem.CurItemSkinBean.Type == 2 ? UnlockItemType.Diamond : UnlockItemType.Coin);
                    break;
                case CNBStoreItem.SkinType.Bullet:
                    // The bullet price is written back after the call, so the shared price stays
                    // doubled for the next bullet.
                    int bulletPrice = Singleton<CNBDataMananger>.Instance.CurrentBulletPrice;
                    OnClickComfirBtn(ref bulletPrice, "bullet", "bullet", CNBPropItemType.bullet, curStoreItem.CurItemSkinBean.Type == 2 ? UnlockItemType.Diamond : UnlockItemType.Coin);
                    Singleton<CNBDataMananger>.Instance.CurrentBulletPrice = bulletPrice;
                    break;
                case CNBStoreItem.SkinType.Map:
                    // Maps are chosen with the separate map confirm button, so this button does
                    // nothing for them.
                    break;
            }
        }

        /// <summary>
        /// 点击购买/使用按钮
        /// </summary>
        private void OnClickComfirBtn(ref int curPrice, string eventAction, string eventGameBuy, CNBPropItemType propItemType, UnlockItemType type)
        {
            // The VIP cannon while not subscribed opens the subscription view instead of buying or
            // equipping.
            if (CheckIsVipCannonAndNoSubscribe())
            {
                GameObject vipView = Singleton<CNBTopWindow>.Instance.ShowView("VIP/CNBSubscribeVIPView");
                vipView.GetComponent<CNBSubscribeVIPView>().RefreshThreeBtnUI();
                // Remembers that VIP was gained so that closing the store can open the queued
                // reward window.
                vipView.GetComponent<CNBSubscribeVIPView>().AfterGetVIP = () => { ShowVipRewardView = true; };
            }

            else
            {
                //解锁
                if (!curStoreItem.CurItemSkinBean.HasUnlock)
                {
                    // Holds the balance of whichever currency this item is priced in.
                    int coinIndex = 0;
                    if (type == UnlockItemType.Diamond)
                    {
                        coinIndex = Singleton<CNBDataMananger>.Instance.Diamond;
                    }
                    else
                    {
                        coinIndex = Singleton<CNBDataMananger>.Instance.Coin;
                    }
                    // Only a price strictly above the balance is refused, so a price equal to the
                    // balance is allowed.
                    if (curPrice > coinIndex)//金币不够
                    {
                        CNBTransitionMask.Instance.PlayOnce(delegate ()
                        {
                            CNBDiamondStoreView view = Singleton<CNBTopWindow>.Instance.ShowView("StoreView/CNBDiamondStoreView").GetComponent<CNBDiamondStoreView>();
                            view.ShowUserPackageAdd = false;
                            // The diamond store is asked to move to its coin section only when
                            // coins were short; otherwise it opens as it is.
                            if (type == UnlockItemType.Coin)
                            {
                                view.MoveToCoinView();
                            }
                        });
                    }
                    else
                    {
                        // On return the item is unlocked and curPrice holds the next, doubled
                        // price, so the refresh below shows the owned state.
                        UnlockNewSkin(eventAction, eventGameBuy, propItemType, ref curPrice, type);
                        RefreshStorePrice(curPrice);
                    }

                }
                else//使用
                {

                    // Both cannon and bullet equips are logged under the same page, told apart by
                    // eventAction.
                    Singleton<EventLogger>.Instance.LogEvent("cannon_page", eventAction, "select_" + curStoreItem.CurItemSkinBean.ID);
                    Singleton<EventLogger>.Instance.LogEvent("cannon_page", eventAction, "click_ok");

                    if (curStoreType == CNBStoreItem.SkinType.Cannon)
                    {
                        Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID = curStoreItem.CurItemSkinBean.ID;
                        NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnCannonSkinChange);
                    }
                    else if (curStoreType == CNBStoreItem.SkinType.Bullet)
                    {
                        Singleton<CNBDataMananger>.Instance.CurrentBulletSkinID = curStoreItem.CurItemSkinBean.ID;
                    }
                    // Plays the item's selection effect and passes ExitView as its callback.
                    curStoreItem.SelectCurItemEffect(ExitView);
                }
            }


        }

        //解锁新皮肤
        private void UnlockNewSkin(string eventAction, string eventGameBuy, CNBPropItemType propItemType, ref int price, UnlockItemType type)
        {
            CNBStoreItem.StoreSkinBean skinBean = curStoreItem.CurItemSkinBean;
            Singleton<EventLogger>.Instance.LogEvent("cannon_page", eventAction, "unlock_" + skinBean.ID);
            // The purchase name is eventGameBuy joined to the ID, for example a cannon with ID 12
            // gives "cannon_12" and a bullet with ID 5 gives "bullet5".
            Singleton<EventLogger>.Instance.OnGameBuy(eventGameBuy + skinBean.ID, 1, price);
            Singleton<CNBXiCustionTrackHelper>.Instance.TrackGainItem(BelmeRixType.normal, new CNBPropItemModel { item_type = propItemType, item_name = skinBean.ID.ToString() });
            // The price is taken from the same currency that OnClickComfirBtn checked against.
            if (type == UnlockItemType.Diamond)
            {
                Singleton<CNBDataMananger>.Instance.Diamond -= price;
            }
            else
            {
                Singleton<CNBDataMananger>.Instance.Coin -= price;
            }
            // Recording the ID with the skin manager sets HasUnlock for this skin the next time
            // the list is rebuilt; the local bean is flagged too so the current list updates now.
            Singleton<CNBSkinManager>.Instance.AddUnlockedSkinName(skinBean.ID);
            skinBean.HasUnlock = true;
            curStoreItem.RefreshUI();

            // Sets the next price by ref: below 6400 it doubles, for example 800 becomes 1600 and
            // 3200 becomes 6400; from 6400 upward it becomes 10000.
            if (price >= 3200 * 2)
            {
                price = 5000 * 2;
            }
            else
            {
                price += price;
            }

            if (curStoreType == CNBStoreItem.SkinType.Cannon)
            {
                // Only cannon unlocks send this notification; bullet unlocks send none.
                NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUnlockNewCannon);
            }
        }





        /// <summary>
        /// 选择当前地图按钮点击
        /// </summary>
        private void ChooseMap()
        {
            Singleton<EventLogger>.Instance.LogEvent("background_page", "action", "select_" + curStoreItem.CurItemSkinBean.ID);
            // Stores the chosen map ID and then posts the change notification so that listeners
            // can read it.
            Singleton<CNBDataMananger>.Instance.CurrentMapSkinID = curStoreItem.CurItemSkinBean.ID;
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnMapSkinChange);
            curStoreItem.SelectCurItemEffect(ExitView);
        }

        /// <summary>
        /// 检查是否VIP大炮但没有订阅
        /// </summary>
        private bool CheckIsVipCannonAndNoSubscribe()
        {
            // Compares only the ID, with no check of the current tab, against the VIP cannon ID
            // and the live subscription flag.
            return curStoreItem.CurItemSkinBean.ID == CNBSubscribeVIPManager.Instance.VipCannonID && !CNBSubscribeVIPManager.Instance.IsSubscribing;
        }

        /// <summary>
        /// 订阅状态改变时
        /// </summary>
        private void OnSubscriptionStatuChange(bool isSubscribe)
        {
            // The isSubscribe argument is not read; the manager's IsSubscribing is checked
            // instead.
            CNBStoreItem.StoreSkinBean skinBean = curStoreItem.CurItemSkinBean;

            if (CheckIsVipCannonAndNoSubscribe())
            {
                // The unlock flag is written on the first child of the list, not on the child at
                // the current index.
                content.GetChild(0).GetComponent<CNBStoreItem>().CurItemSkinBean.HasUnlock = false;
            }
            else if (skinBean.ID == CNBSubscribeVIPManager.Instance.VipCannonID && CNBSubscribeVIPManager.Instance.IsSubscribing)
            {
                content.GetChild(0).GetComponent<CNBStoreItem>().CurItemSkinBean.HasUnlock = true;
            }

            // Refreshes the panel with the current item's own UnlockNumber, so the SUPER or OK
            // state updates at once.
            RefreshStorePrice(skinBean.UnlockNumber);
        }

        /// <summary>
        /// 设置按钮状态
        /// </summary>
        private void SetBtnStatu(bool isBuy)
        {
            // true shows the buy/equip button for cannons and bullets, false shows the map confirm
            // panel instead.
            comfirBtn.gameObject.SetActive(isBuy);
            mapComfir.gameObject.SetActive(!isBuy);
        }

        /// <summary>
        /// 刷新炮台选择界面
        /// </summary>
        private void CannonDesRefreshText(CNBStoreItem.StoreSkinBean curBean)
        {
            // This local shadows the content field; it only builds the description string.
            string content = string.Empty;
            if (curBean.CoinsProperty > 0)
            {
                // Each line is inserted at the front, so the final order is Fire Speed, Fire
                // Power, Coins. For example, speed 10 and coins 5 give "\nFire Speed + 10 %\nCoins
                // + 5 %"; bonuses of zero or less are left out, and with none the text is empty.
                content = content.Insert(0, string.Format("\nCoins + {0} %", curBean.CoinsProperty));
            }
            if (curBean.FirePowerProperty > 0)
            {
                content = content.Insert(0, string.Format("\nFire Power + {0} %", curBean.FirePowerProperty));
            }
            if (curBean.FireSpeedProperty > 0)
            {
                content = content.Insert(0, string.Format("\nFire Speed + {0} %", curBean.FireSpeedProperty));
            }
            cannonDes.GetComponent<Text>().text = content;
        }

        private void OnItemClick(CNBStoreItem storeItem)
        {
            // Clicking a different item scrolls to it. Clicking the current item opens the unlock
            // tip view; from the tip button the IDs always match, so it always opens the tip.
            if (curStoreItem.CurItemSkinBean.ID != storeItem.CurItemSkinBean.ID)
            {
                storeList.Index = storeItem.gameObject.transform.GetSiblingIndex();
                storeList.MoveScroll();
            }
            else
            {
                GameObject tipView = WindowManager.ShowView("CNBUnlockTipView", WindowManager.NormalWindowDistance);
                tipView.GetComponent<CNBUnlockTipView>().initData(storeItem.CurItemSkinBean);
            }
        }

        private void ExitView()
        {
            // The first callback restores the user package bar with these options and closes the
            // store. The second opens the queued main-view window, but only if a VIP subscription
            // was gained during this visit.
            CNBTransitionMask.Instance.PlayOnce(delegate ()
           {
               Hashtable args = new Hashtable();
               args.Add("HideCoinsAdd", true);
               args.Add("DiamondAddStatu", true);
               args.Add("WithAnim", true);
               NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, args);
               Singleton<CNBNormalWindow>.Instance.CloseView("StoreView/CNBStoreView");
           }, delegate ()
            {
                if (ShowVipRewardView)
                {
                    MonoSingleton<CNBMainViewWindowQueue>.Instance.OpenViewInQueue();
                }
            });

        }

        #endregion

    }
}
