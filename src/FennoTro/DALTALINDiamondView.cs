/*
 * Shows the player's formatted diamond total and a button that opens the diamond store. The label
 * refreshes whenever the data manager raises its diamond-change event, which is subscribed in
 * Start and removed in OnDestroy. Clicking the button logs an event and runs a transition that
 * opens the store view and posts a package-state notification. Other code calls UpdateAddImg to
 * enable or disable the button and pop its plus icon in or out, and DiamondScaleAnimation to pulse
 * the number.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CNBData;
using CNBRoot;
using CNBWindow;
using BelmeRix;

namespace FennoTro
{
    public class CNBDiamondView : MonoBehaviour
    {
        [SerializeField]
        private Text diamondNum;
        public Button addDiamond;

        [SerializeField]
        private Image addImg;
        public Image Icon;

        private bool _canClick = true;
        static Action yt = null;
        private void Start()
        {
            ShowDiamonds();
            // The first callback given to PlayOnce opens the store view; the second posts a
            // notification whose three flags are all set to false.
            addDiamond.onClick.AddListener(() =>
            {
                Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "add_diamonds");

                MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
                {
                    Singleton<CNBTopWindow>.Instance.ShowView("StoreView/CNBDiamondStoreView");
                }, () =>
                {
                    Hashtable ht = new Hashtable();
                    ht.Add("HideCoinsAdd", false);
                    ht.Add("DiamondAddStatu", false);
                    ht.Add("WithAnim", false);
                    NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, ht);
                });
            });
            Singleton<CNBDataMananger>.Instance.OnDiamondChange += ShowDiamonds;
            // The pop-in plays only if the icon starts active. It grows from zero, overshoots to
            // BigScale, settles to SmallScale and then to 1, taking 0.11 + 0.11 + 0.183 + 0.037 =
            // 0.44 seconds in total.
            if (addImg.gameObject.activeSelf) {
                DOTween.Sequence().Append(addImg.transform.DOScale(0, 0.11f).From()).Append(addImg.transform.DOScale(BelmeRixDataSetting.BigScale, 0.11f)).Append(addImg.transform.DOScale(BelmeRixDataSetting.SmallScale, 0.183f)).Append(addImg.transform.DOScale(1, 0.037f)).SetAutoKill(true);
            }

        }
        
        void OnDestroy()
        {
            // Unsubscribing stops the data manager from calling ShowDiamonds on a destroyed label.
            Singleton<CNBDataMananger>.Instance.OnDiamondChange -= ShowDiamonds;
        }
        private void ShowDiamonds()
        {
            var diamond = Singleton<CNBDataMananger>.Instance.Diamond;
            diamondNum.text = Singleton<CNBDataMananger>.Instance.NumberFormat(diamond);
        }
        public void UpdateAddImg(bool show,bool withAnim=true)
        {
            // If showing is requested while the home view cannot be found, the button is disabled
            // and the method returns without animating.
            if (show && !WindowManager.GetView("HomeView/CNBHomeView"))
            {
                addDiamond.gameObject.GetComponent<Button>().interactable = false;
                return;
            }
            addDiamond.gameObject.GetComponent<Button>().interactable = show;
            if (withAnim)
            {
                if (show)
                {
                    DOTween.Sequence().Append(addImg.transform.DOScale(0, 0.11f).From()).Append(addImg.transform.DOScale(BelmeRixDataSetting.BigScale, 0.11f)).Append(addImg.transform.DOScale(BelmeRixDataSetting.SmallScale, 0.183f)).Append(addImg.transform.DOScale(1, 0.037f)).SetAutoKill(true);
                }
                else {
                    // The shrink runs only while the icon is visibly scaled, so an icon already at
                    // zero is not animated again. It takes 0.037 + 0.183 + 0.22 = 0.44 seconds.
                    if (addImg.transform.localScale.x > 0)
                    { 
                        DOTween.Sequence().Append(addImg.transform.DOScale(BelmeRixDataSetting.SmallScale, 0.037f)).Append(addImg.transform.DOScale(BelmeRixDataSetting.BigScale, 0.183f)).Append(addImg.transform.DOScale(0, 0.22f)).SetAutoKill(true);
                    }
                }
            }
            else {
                // Without animation the icon scales over 0.11 seconds to full size when shown
                // and to zero when hidden.
                addImg.transform.DOScale(show ? 1 : 0, 0.11f);
            }
        }
        public void DiamondScaleAnimation() {
            // The number scales to 1.2 and back over 0.16 seconds. SetUpdate(true) keeps the pulse
            // running even when Time.timeScale is zero.
            DOTween.Sequence().Append(diamondNum.transform.DOScale(Vector3.one * 1.2f, 0.08f).SetEase(Ease.Linear)).Append(diamondNum.transform.DOScale(Vector3.one, 0.08f).SetEase(Ease.Linear)).SetUpdate(true).SetAutoKill(true);
        }
    }
}
