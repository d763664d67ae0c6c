/*
 * Keeps the coin and diamond counters in the HUD in step with the game. Awake caches both child
 * views. The object then reacts to two notifications and to game status changes: it shows or hides
 * each counter with its in/out animation, switches its add button, and recolors both counters.
 * Observers and the controller event are attached in Start and detached in OnDestroy. Other views
 * use GetIcon as the target of reward particle flights and call the scale-animation methods to
 * pulse a counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BelmeRix;
using UnityEngine.UI;
using ValtaNo;
using FennoTro;

namespace CNBWindow
{
    public class CNBUserPackage : MonoSingleton<CNBUserPackage>
    {
        private Dictionary<string, GameObject> _allObjects;

        private CNBDiamondView _diamondView;
        private CNBCoinView _coinView;

        private void Awake()
        {
            // Name-to-object map of the descendants; a missing CNBCoinView or CNBDiamondView entry
            // makes the indexer below throw KeyNotFoundException.
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);

            _coinView = _allObjects["CNBCoinView"].GetComponent<CNBCoinView>();
            _diamondView = _allObjects["CNBDiamondView"].GetComponent<CNBDiamondView>();
        }

        private void Start()
        {
            // Registered in Start, which runs after Awake has cached the two views that every
            // handler uses.
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnUserPackageShowStateChange);
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnUserPackageColorChange);

            MonoSingleton<BelmeRix.BelmeRixController>.Instance.OnGameStatusChange += OnGameStatusChange;
        }

        private void OnGameStatusChange (BelmeRixStatus pre, BelmeRixStatus cur) {
            // The add button is shown only when the new status is Idle and hidden for every other
            // status, always with animation.
            bool isAddState = cur == BelmeRixStatus.Idle;
            _coinView.UpdateAddImg (isAddState, true);
            _diamondView.UpdateAddImg (isAddState, true);
        }

        //改变显示和隐藏状态
        public void OnUserPackageShowStateChange(NotificationCenter.Notification notification)
        {
            // Each key is optional and handled on its own, so one notification can toggle any mix
            // of diamond, coin and the two add buttons.
            Hashtable data = notification.data;

            if (data != null)
            {
                if (data.ContainsKey(CNBUserPackageNotificationConst.ShowDiamond))
                {
                    bool showDiamond = (bool)data[CNBUserPackageNotificationConst.ShowDiamond];
                    if (!showDiamond)
                    {
                        _diamondView.GetComponent<CNBInOutAnim>().Dismiss();
                    }
                    else
                    {
                        _diamondView.GetComponent<CNBInOutAnim>().Show();
                    }
                }

                if (data.ContainsKey(CNBUserPackageNotificationConst.ShowCoin))
                {
                    bool showCoin = (bool)data[CNBUserPackageNotificationConst.ShowCoin];
                    if (!showCoin)
                    {
                        _coinView.GetComponent<CNBInOutAnim>().Dismiss();
                    }
                    else
                    {
                        _coinView.GetComponent<CNBInOutAnim>().Show();
                    }
                }

                // A sender that sets CoinAddState or DiamondAddState must also set WithAnim; a
                // missing WithAnim entry unboxes null to bool and throws.
                if (data.ContainsKey(CNBUserPackageNotificationConst.CoinAddState))  {
                    bool stat = (bool)data[CNBUserPackageNotificationConst.CoinAddState];
                    bool withAnim = (bool)data[CNBUserPackageNotificationConst.WithAnim];

                    _coinView.UpdateAddImg (stat, withAnim);
                }

                if (data.ContainsKey (CNBUserPackageNotificationConst.DiamondAddState)) {
                    bool stat = (bool)data [CNBUserPackageNotificationConst.DiamondAddState];
                    bool withAnim = (bool)data [CNBUserPackageNotificationConst.WithAnim];

                    _diamondView.UpdateAddImg (stat, withAnim);
                }
            }
        }

        //改变背景颜色
        public void OnUserPackageColorChange(NotificationCenter.Notification notification)
        {
            Hashtable data = notification.data;
            if (data != null)
            {
                if (data.ContainsKey(CNBUserPackageNotificationConst.ChangeColor))
                {
                    // One hex string colors both the coin background and the diamond add button,
                    // parsed by ColorUtil.HexToColor.
                    string colorStr = (string)(data[CNBUserPackageNotificationConst.ChangeColor]);
                    
                     _coinView.coinUI.GetComponent<Image>().color = ColorUtil.HexToColor(colorStr);
                    _diamondView.addDiamond.GetComponent<Image>().color = ColorUtil.HexToColor(colorStr);
                }
            }
        }

        public void DiamondScaleAnimation()
        {
            _diamondView.DiamondScaleAnimation();
        }

        public void CoinScaleAnimation()
        {
            _coinView.CoinScaleAnimation();
        }

        public enum PackageType {
            Coin,
            Diamond
        }

        public Image GetIcon (PackageType type) {
            // Starts as the coin icon, so any value outside the two enum members also returns the
            // coin icon.
            Image icon = _coinView.Icon;

            switch (type) {
                case PackageType.Coin:
                    icon = _coinView.Icon;
                    break;
                case PackageType.Diamond:
                    icon = _diamondView.Icon;
                    break;
                default:
                    break;
            }

            return icon;
        }

        private void OnDestroy () {
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnUserPackageShowStateChange);
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnUserPackageColorChange);
            
            MonoSingleton<BelmeRix.BelmeRixController>.Instance.OnGameStatusChange -= OnGameStatusChange;
        }
    }

    public class CNBUserPackageNotificationConst
    {
        public const string ShowDiamond = "isShow";
        public const string ShowCoin = "isShowCoin";

        public const string DiamondAddState = "DiamondAddStatu";
        public const string CoinAddState = "HideCoinsAdd";

        public const string WithAnim = "WithAnim";

        public const string ChangeColor = "ChangeColor";

        private const string blackColor = "#00000066";
        private const string blueColor = "#00296766";
        
    }
}
