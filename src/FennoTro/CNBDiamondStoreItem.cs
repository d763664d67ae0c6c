/*
 * Shows one coin or diamond store product and handles buying it. Awake collects the child objects
 * by name. InitItem, called once per product, binds the named widgets, picks an icon key from the
 * item's position, tunes a star particle effect from the lookup tables, fills the texts and wires
 * both buttons to Purchase. After a successful purchase, a particle burst flies toward the user
 * package icon, and the reward is added to the coin or diamond balance when its callback runs. The
 * store UI parameter index is then advanced and uploaded.
 */
#pragma warning disable 0618
using System;
using System.Collections.Generic;
using DG.Tweening;
using GiftClient;
using GiftUnityNetwork;
using GiftUnityAdsHelper;
using GiftCore.Iap;
using CNBData;
using CNBRoot;
using ZalleZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Purchasing;

namespace FennoTro
{
    public class CNBDiamondStoreItem : MonoBehaviour
    {
        //store price support
        const string TagImgPath = "cnb_price_tag_";
        const string ItemImgPath = "DiamondStore/";

        /// <summary>
        /// Filled in Awake and read by InitItem; a child name that is missing here makes the
        /// indexer throw KeyNotFoundException.
        /// </summary>
        Dictionary<string, GameObject> _allObjects;

        Text price;
        Text rewardCount;
        Text bonusDescription;
        Text bonusDescriptionNum;
        Text tagDescription;

        Button buyBtn;
        Button wholeBuyBtn;
        Image itemImg;
        Image tagImg;

        GameObject loadingObj;

        Transform star;

        CNBIapStoreManager.StoreType _curStoreType;


        /// <summary>
        /// This table and the two below tune the star particles per icon key: local position, shape
        /// scale and emission rate multiplier. Their keys are diamond names only, so ResetStar maps
        /// coin names back first.
        /// </summary>
        Dictionary<string, Vector2> starPoss = new Dictionary<string, Vector2>()
        {
            {"cnb_more_diamonds_0.99",new Vector2(0,-21)},
            {"cnb_more_diamonds_4.99",new Vector2(0,-15)},
            {"cnb_more_diamonds_9.99",new Vector2(-3,44)},
            {"cnb_more_diamonds_19.99",new Vector2(0,42)},
            {"cnb_more_diamonds_49.99",new Vector2(-21,2.2f)},
            {"cnb_more_diamonds_99.99",new Vector2(-3.7f,-11.2f)},
        };
        Dictionary<string, Vector3> starScale = new Dictionary<string, Vector3>()
        {
            {"cnb_more_diamonds_0.99",new Vector3(15.8f,0,16.8f)},
            {"cnb_more_diamonds_4.99",new Vector3(19.8f,0,21.6f)},
            {"cnb_more_diamonds_9.99",new Vector3(28.2f,0,15)},
            {"cnb_more_diamonds_19.99",new Vector3(27.1f,0,10.8f)},
            {"cnb_more_diamonds_49.99",new Vector3(24.1f,0,33.9f)},
            {"cnb_more_diamonds_99.99",new Vector3(33,0,30)},
        };
        Dictionary<string, float> starCount = new Dictionary<string, float>()
        {
            {"cnb_more_diamonds_0.99",1},
            {"cnb_more_diamonds_4.99",1.5f},
            {"cnb_more_diamonds_9.99",2},
            {"cnb_more_diamonds_19.99",2.5f},
            {"cnb_more_diamonds_49.99",3},
            {"cnb_more_diamonds_99.99",3.5f},
        };

        /// <summary>
        /// Maps the item's position in the store order to an icon key. Any index of 6 or more falls
        /// back to the 99.99 entry below.
        /// </summary>
        Dictionary<int, string> iconData = new Dictionary<int, string>()
        {
            {0,"cnb_more_diamonds_0.99"},
            {1,"cnb_more_diamonds_4.99"},
            {2,"cnb_more_diamonds_9.99"},
            {3,"cnb_more_diamonds_19.99"},
            {4,"cnb_more_diamonds_49.99"},
            {5,"cnb_more_diamonds_99.99"}
        };

        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
        }

        /// <summary>
        /// Must run after Awake, because it reads _allObjects. With isLocalData true, the price is
        /// hidden behind a spinner and both buttons are disabled.
        /// </summary>
        public void InitItem(CNBIapStoreManager.StoreType storeType, GiftIAPInfo iapInfo, int iconIndex, bool isLocalData = false)
        {
            _curStoreType = storeType;
            price = _allObjects["price"].GetComponent<Text>();
            rewardCount = _allObjects["DiamondNum"].GetComponent<Text>();
            bonusDescription = _allObjects["freeText"].GetComponent<Text>();
            bonusDescriptionNum = _allObjects["BonusDescription"].GetComponent<Text>();
            tagDescription = _allObjects["TagDescription"].GetComponent<Text>();
            buyBtn = _allObjects["BuyBtn"].GetComponent<Button>();
            wholeBuyBtn = _allObjects["BackGround"].GetComponent<Button>();
            itemImg = _allObjects["Icon"].GetComponent<Image>();
            tagImg = _allObjects["Tag"].GetComponent<Image>();
            loadingObj = _allObjects["loading"];
            star = _allObjects["star"].transform;

            // Comes after _curStoreType is set, because the icon and background size depend on it.
            RefreshUIByStoreType();

            string curIconFile = string.Empty;
            // For example, iconIndex 2 gives cnb_more_diamonds_9.99, and an index of 7 gives
            // cnb_more_diamonds_99.99.
            curIconFile = iconData.ContainsKey(iconIndex) ? iconData[iconIndex] : "cnb_more_diamonds_99.99";

            if (_curStoreType == CNBIapStoreManager.StoreType.Coin)
            {
                // The coin store loads the coin sprite of the same tier, e.g. cnb_more_coins_9.99.
                curIconFile = curIconFile.Replace("diamonds", "coins");
            }

            ResetStar(curIconFile);
            price.text = "$ " + iapInfo.price;
            rewardCount.text = Singleton<CNBDataMananger>.Instance.NumberFormat(iapInfo.reward_count, false);
            bonusDescription.text = iapInfo.bonus_description;
            bonusDescriptionNum.text = iapInfo.bonus_description_num;

            // Each call of InitItem adds one more listener to each button; either button starts
            // the same purchase.
            buyBtn.onClick.AddListener(() => Purchase(iapInfo));
            wholeBuyBtn.onClick.AddListener(() => Purchase(iapInfo));

            //store price support 添加商品Icon的sprite
            itemImg.sprite = CNBSpriteLoadHelper.LoadSprite("DiamondStore", curIconFile);

            if (!iapInfo.tag.IsNullOrEmpty())
            {
                tagImg.gameObject.SetActive(true);

                // The tag needs at least one underscore, since element 1 is read. For example,
                // hot_BEST loads sprite cnb_price_tag_hot and shows BEST.
                string[] _tagString = iapInfo.tag.Split('_');
                tagImg.sprite = CNBSpriteLoadHelper.LoadSprite("DiamondStore", TagImgPath + _tagString[0]);
                tagDescription.text = _tagString[1];
            }
            else
            {
                tagImg.gameObject.SetActive(false);
            }

            IsLocalData(isLocalData);
        }
        /// <summary>
        /// Sets the balance icon and the width of its background for the store type: coins use
        /// coins_main_icon at 220x46, and diamonds use cnb_diamonds_main_icon at 171x45. Any other
        /// type keeps the 171x45 default and an empty sprite name.
        /// </summary>
        void RefreshUIByStoreType()
        {
            string _diamondIconName = string.Empty;
            Vector2 _diamondViewBgSize = new Vector2(171, 45);
            switch (_curStoreType)
            {
                case CNBIapStoreManager.StoreType.Coin:
                    {
                        _diamondIconName = "coins_main_icon";
                        _diamondViewBgSize = new Vector2(220, 46);
                    }
                    break;
                case CNBIapStoreManager.StoreType.Diamond:
                    {
                        _diamondIconName = "cnb_diamonds_main_icon";
                        _diamondViewBgSize = new Vector2(171, 45);
                    }
                    break;
            }
            (_allObjects["Diamond"].transform as RectTransform).sizeDelta = _diamondViewBgSize;
            var _diamondIconObj = _allObjects["DiamondIcon"].GetComponent<Image>();
            _diamondIconObj.sprite = CNBSpriteLoadHelper.LoadSprite("MainView", _diamondIconName);
            // Sizes the image to the new sprite, so the coin and diamond icons each keep their own
            // pixel size.
            _diamondIconObj.SetNativeSize();
        }

        /// <summary>
        /// Logs the tap, then hands the product to the purchase manager. Only a result of ok grants
        /// the reward; other results and the error text are not acted on here.
        /// </summary>
        void Purchase(GiftIAPInfo iapInfo)
        {
            Singleton<EventLogger>.Instance.LogEvent("diamond_shop", "action", iapInfo.product_id);
            Singleton<CNBPurchaseManager>.Instance.Purchase(iapInfo, (PurchaseManager.eIapResult result, Product product, string error) =>
            {
                if (result == PurchaseManager.eIapResult.ok)
                {
                    GetRewardByType(iapInfo);

                    // The store moves to its next UI parameter set based on the price paid, and
                    // the resulting index is uploaded to user data. Both upload callbacks are
                    // empty, so nothing here reacts to a failed upload.
                    Singleton<CNBIapStoreManager>.Instance.SetNextStoreUIParam(iapInfo.price);
                    var param = new LoadUserUIParamDataConfig();
                    param.store_ui_param_index = Singleton<CNBIapStoreManager>.Instance.StoreUIParamIndex;
                    Client.UploadUserData<LoadUserUIParamDataConfig>(param, (onSuccess =>
                    {

                    }), (onFail =>
                    {

                    }), true);
                }
            });
        }

        /// <summary>
        /// Picks the fly animation and target icon from the store type, then plays the burst from
        /// this item's icon to the package icon. The balance changes only inside the callback, so
        /// it changes when BlastParticleEffect invokes it.
        /// </summary>
        private void GetRewardByType(GiftIAPInfo iapInfo)
        {
            var _animationType = AnimationType.coin;
            var _userPackageType = CNBWindow.CNBUserPackage.PackageType.Coin;
            switch (_curStoreType)
            {
                case CNBIapStoreManager.StoreType.Coin:
                    {
                        _animationType = AnimationType.coin;
                        _userPackageType = CNBWindow.CNBUserPackage.PackageType.Coin;
                    }
                    break;
                case CNBIapStoreManager.StoreType.Diamond:
                    {
                        _animationType = AnimationType.diamond;
                        _userPackageType = CNBWindow.CNBUserPackage.PackageType.Diamond;
                    }
                    break;
            }
            // Despite its name, this total is added to diamonds as well, e.g. reward_count 100 and
            // free_reward 20 add 120.
            int coin = iapInfo.reward_count + iapInfo.free_reward;
            CNBCoinAnimationUtil.BlastParticleEffect(itemImg.transform, MonoSingleton<CNBWindow.CNBUserPackage>.Instance.GetIcon(_userPackageType).transform, () =>
            {
                switch (_curStoreType)
                {
                    case CNBIapStoreManager.StoreType.Coin:
                        {
                            MonoSingleton<CNBWindow.CNBUserPackage>.Instance.CoinScaleAnimation();
                            Singleton<CNBDataMananger>.Instance.Coin += coin;
                        }
                        break;
                    case CNBIapStoreManager.StoreType.Diamond:
                        {
                            MonoSingleton<CNBWindow.CNBUserPackage>.Instance.DiamondScaleAnimation();
                            Singleton<CNBDataMananger>.Instance.Diamond += coin;
                        }
                        break;
                }
            }, _animationType);
        }

        /// <summary>
        /// With local data the spinner turns -360 degrees each second and loops forever.
        /// FastBeyond360 makes the full turn actually move, because a -360 target would otherwise
        /// equal the start angle. The non-local branch does not re-enable the buttons.
        /// </summary>
        void IsLocalData(bool isLocal)
        {
            if (isLocal)
            {
                loadingObj.SetActive(true);
                price.gameObject.SetActive(false);
                loadingObj.transform.DOLocalRotate(new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear).SetAutoKill();
                ChangeButtonStatu(false);
            }
            else
            {
                loadingObj.SetActive(false);
                price.gameObject.SetActive(true);
            }
        }

        void ChangeButtonStatu(bool statu)
        {
            buyBtn.interactable = statu;
            wholeBuyBtn.interactable = statu;
        }

        /// <summary>
        /// For example, cnb_more_coins_49.99 becomes cnb_more_diamonds_49.99, giving position (-21,
        /// 2.2), shape scale (24.1, 0, 33.9) and rate multiplier 3. A key missing from the tables
        /// throws.
        /// </summary>
        void ResetStar(string iconDataIndex)
        {
            if (_curStoreType == CNBIapStoreManager.StoreType.Coin)
            {
                iconDataIndex = iconDataIndex.Replace("coins", "diamonds");
            }

            star.localPosition = starPoss[iconDataIndex];
            // ShapeModule and EmissionModule are structs that write through to the particle
            // system, so setting values on these local copies takes effect.
            ParticleSystem.ShapeModule shape = star.GetComponent<ParticleSystem>().shape;
            shape.scale = starScale[iconDataIndex];
            ParticleSystem.EmissionModule emission = star.GetComponent<ParticleSystem>().emission;
            emission.rateOverTimeMultiplier = starCount[iconDataIndex];
        }
    }
}
