/*
 * Shows a guide that points at the cannon store entry. Awake finds child objects by name, and
 * Start sets the icon from the current cannon skin, wires the button and starts the hand
 * animation. A click closes this guide, posts a notification that resets the coin and diamond bar
 * display, logs the click, and then, behind a transition mask, replaces the home view with the
 * cannon store and sets the store's VIP reward flag. The guide hand slides 80 units right over 1s
 * and back over 0.5s, and this repeats forever.
 */
using System.Collections;
using System.Collections.Generic;
using CNBData;
using BelmeRix;
using ZalleZa;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBCannonGuideView : MonoBehaviour
    {
        //图片
        private Image img_icon = null;

        private Transform guideHandTransform;

        private Button goStoreBtn = null;

        private Dictionary<string, GameObject> allObjects = null;

        void Awake()
        {
            // The lookups below need children named GuideHand, CannonStoreEntry and cannonIcon,
            // because the dictionary indexer throws if a key is missing.
            allObjects = GameUIUtils.CollectAllGameObjects(gameObject);   
            guideHandTransform = allObjects["GuideHand"].transform;
            goStoreBtn = allObjects["CannonStoreEntry"].GetComponent<Button>();
            img_icon = allObjects["cannonIcon"].GetComponent<Image>();
        }

        void Start()
        {
            // The sprite name is the prefix plus the skin ID, so skin 3 gives cnb_cannon_icon_3
            // from the StoreView atlas.
            img_icon.sprite = CNBSpriteLoadHelper.LoadSprite(CNBSpriteLoadHelper.Atl_StoreView, "cnb_cannon_icon_" + Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID);
            goStoreBtn.onClick.AddListener(() =>
            {
                Singleton<CNBWindow.CNBTopWindow>.Instance.CloseView("CNBCannonGuideView");
                var hashTable = new Hashtable()
                {
                    {"HideCoinsAdd", false},
                    {"DiamondAddStatu", false},
                    {"WithAnim", false}
                };
                NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, hashTable);
                Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "cannon", null);
                // 进商店
                MonoSingleton<CNBRoot.CNBTransitionMask>.Instance.PlayOnce(() =>
                {
                    // 关闭主页
                    Singleton<CNBWindow.CNBNormalWindow>.Instance.CloseView("HomeView/CNBHomeView");
                    // 打开商店
                    var storeView = Singleton<CNBWindow.CNBNormalWindow>.Instance.ShowView("StoreView/CNBCannonStoreView");
                    var component = storeView.GetComponent<CNBCannonStoreView>();
                    component.ShowVipRewardView = true;
                    NotificationCenter.DefaultCenter.PostNotification(this, "OnEnterCannonStore");
                }, null);
            });

            //箭头左右晃动动画
            DOTween.Sequence().Append(guideHandTransform.DOLocalMoveX(guideHandTransform.localPosition.x + 80.0f, 1.0f)).Append(guideHandTransform.DOLocalMoveX(guideHandTransform.localPosition.x, 0.5f)).SetLoops(-1);
        }
    }
}
