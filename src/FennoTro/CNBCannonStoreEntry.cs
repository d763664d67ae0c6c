/*
 * Home-screen button that shows the current cannon skin icon and opens the cannon store. The icon
 * is set in Start and again whenever OnCannonSkinChange is posted, and the observer added in Start
 * is removed in OnDestroy. A click posts a package-display change and logs the click. Then, behind
 * the transition mask, it swaps the home view for the store view and posts OnEnterCannonStore.
 */
using System.Collections;
using CNBData;
using BelmeRix;
using CNBRoot;
using ZalleZa;
using Gift.Utils;
using UnityEngine;
using UnityEngine.UI;
using CNBWindow;

namespace FennoTro
{
    public class CNBCannonStoreEntry : MonoBehaviour
    {
        public Image CannonIcon;
        public Button EnterStoreBtn;

        void Start()
        {
            NotificationCenter.DefaultCenter.AddObserver(this,BelmeRixNotificationConst.OnCannonSkinChange);

            EnterStoreBtn.onClick.AddListener(() =>
            {
                Hashtable hashtable = new Hashtable();

                hashtable.Add("HideCoinsAdd", false);
                hashtable.Add("DiamondAddStatu", false);
                hashtable.Add("WithAnim", false);
                NotificationCenter.DefaultCenter.PostNotification(this,
                    BelmeRixNotificationConst.OnUserPackageShowStateChange,
                    hashtable);

                Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "cannon");
                MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
                {
                    Singleton<CNBNormalWindow>.Instance.CloseView("HomeView/CNBHomeView");
                    Singleton<CNBNormalWindow>.Instance.ShowView("StoreView/CNBCannonStoreView");
                    NotificationCenter.DefaultCenter.PostNotification(this, "OnEnterCannonStore");
                });
            });
            // Sets the icon at start without waiting for a notification.
            OnCannonSkinChange();
        }

        void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this,BelmeRixNotificationConst.OnCannonSkinChange);
        }

        void OnCannonSkinChange()
        {
            // The sprite name is the prefix plus the current skin ID; for example, skin 3 loads
            // cnb_cannon_icon_3.
            CannonIcon.sprite = CNBSpriteLoadHelper.LoadSprite("StoreView", "cnb_cannon_icon_" + Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID);
        }
    }
}
