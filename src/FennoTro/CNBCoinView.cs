/*
 * Shows the player's coin total and a tappable coin bar with an animated plus badge. Start fills
 * in the text, subscribes to the coin-changed and coin-added events, and wires the bar button so
 * it opens the diamond store behind a transition mask. UpdateAddImg lets other code show or hide
 * the badge and turn clicks on or off. The other public methods pulse the number and move the bar.
 */
using System.Collections;
using CNBData;
using BelmeRix;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBCoinView : MonoBehaviour
    {
        bool _canClick = true;

        [SerializeField]
        private UnityEngine.UI.Text coinNum;
        public Transform coinUI;

        [SerializeField] private Image addImg;
        public Image Icon;

        private int _debugTriggerTimes = 0;
        
        void Start()
        {
            // At startup the bar is clickable only when the plus badge is active in the prefab.
            coinUI.gameObject.GetComponent<Button>().interactable = addImg.gameObject.activeSelf;
            ShowCoin();
            // Both handlers are removed in OnDestroy, so the singletons don't keep calling into a
            // destroyed view.
            Singleton<CNBDataMananger>.Instance.OnCoinChange += ShowCoin;
            MonoSingleton<BelmeRixController>.Instance.WhenAddCoin += WhenAddCoin;
            coinUI.gameObject.GetComponent<Button>().onClick.AddListener(() =>
            {
                Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "add_diamonds", null);
                // PlayOnce gets two callbacks: the first opens the diamond store and scrolls it to
                // its coin section, and the second posts the bar-reset notification.
                MonoSingleton<CNBRoot.CNBTransitionMask>.Instance.PlayOnce(() =>
                {
                   var tmpDiamond = Singleton<CNBWindow.CNBTopWindow>.Instance.ShowView("StoreView/CNBDiamondStoreView").GetComponent<CNBDiamondStoreView>();
                    tmpDiamond.MoveToCoinView();
                }, () =>
                {
                    Hashtable hashtable =new Hashtable();
                    hashtable.Add("HideCoinsAdd",false);
                    hashtable.Add("DiamondAddStatu",false);
                    hashtable.Add("WithAnim",false);
                    NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, hashtable);
                });
            });


            // Pop-in: From(false) grows the badge from 0 to its current scale, then it goes to
            // BigScale, SmallScale and finally 1, taking 0.11+0.11+0.183+0.037 = 0.44s in all.
            if (addImg.gameObject.activeSelf)
            {
                DOTween.Sequence()
                    .Append(addImg.transform.DOScale(0, 0.11f).From(false))
                    .Append(addImg.transform.DOScale(BelmeRixDataSetting.BigScale, 0.11f))
                    .Append(addImg.transform.DOScale(BelmeRixDataSetting.SmallScale, 0.183f))
                    .Append(addImg.transform.DOScale(1, 0.037f)).SetAutoKill(true);   
            }
        }

        /// <summary>
        /// 显示动画加号
        /// </summary>
        /// <param name="show"></param>
        public void UpdateAddImg(bool show,bool withAnim = true)
        {
            // When the home view isn't open, the bar is always disabled and `show` is ignored.
            if (WindowManager.GetView("HomeView/CNBHomeView") == null)
            {
                this.coinUI.gameObject.GetComponent<Button>().interactable = false;
                return;
            }

            // Whether the bar can be clicked follows `show`, with or without animation.
            this.coinUI.gameObject.GetComponent<Button>().interactable = show;
            
            if (withAnim)
            {
                if (show)
                {
                    DOTween.Sequence()
                        .Append(addImg.transform.DOScale(0, 0.11f).From(false))
                        .Append(addImg.transform.DOScale(BelmeRixDataSetting.BigScale, 0.11f))
                        .Append(addImg.transform.DOScale(BelmeRixDataSetting.SmallScale, 0.183f))
                        .Append(addImg.transform.DOScale(1, 0.037f)).SetAutoKill(true);
                }
                else
                {
                    // Only a badge that is still visible plays the shrink-out: SmallScale,
                    // BigScale, then 0, taking 0.037+0.183+0.22 = 0.44s.
                    if (addImg.transform.localScale.x > 0)
                    {
                        DOTween.Sequence()
                            .Append(addImg.transform.DOScale(BelmeRixDataSetting.SmallScale, 0.037f))
                            .Append(addImg.transform.DOScale(BelmeRixDataSetting.BigScale, 0.183f))
                            .Append(addImg.transform.DOScale(0, 0.22f)).SetAutoKill(true);
                    }
                }
            }
            else
            {
                // Without animation, hiding still shrinks the badge to 0 over 0.11s. Showing
                // leaves its scale unchanged and only turns on the button.
                if (!show)
                {
                    addImg.transform.DOScale(0, 0.11f);
                }
            }
        }

        private void OnDestroy()
        {
            Singleton<CNBDataMananger>.Instance.OnCoinChange -= ShowCoin;
            MonoSingleton<BelmeRixController>.Instance.WhenAddCoin -= WhenAddCoin;
        }

        private void ShowCoin()
        {
            var tmpLangCoin = Singleton<CNBDataMananger>.Instance.Coin;
            coinNum.text = Singleton<CNBDataMananger>.Instance.NumberFormat(tmpLangCoin, false);
        }

        private void WhenAddCoin()
        {
            // Pulses the whole bar to 1.2x and back, taking 0.2s in all, each time the controller
            // reports added coins.
            DOTween.Sequence()
                .Append(coinUI.DOScale(Vector3.one * 1.2f, 0.1f).SetEase(Ease.Linear))
                .Append(coinUI.DOScale(Vector3.one, 0.1f).SetEase(Ease.Linear));
        }
        /// <summary>
        ///  数字增长减少 动画
        /// </summary>
        public void CoinScaleAnimation()
        {
            // SetUpdate(true) runs this tween on unscaled time, so it still plays while
            // Time.timeScale is 0.
            DOTween.Sequence()
            .Append(coinNum.transform.DOScale(Vector3.one * 1.2f, 0.08f).SetEase(Ease.Linear))
            .Append(coinNum.transform.DOScale(Vector3.one, 0.08f).SetEase(Ease.Linear)).SetAutoKill(true).SetUpdate(true);
        }


        /// <summary>
        ///  改变金币条位置
        /// </summary>
        public void ChangeViewPosition(bool isShowDiamond)
        {
            // Min and max anchors are set to the same point, which pins the bar to one spot: x is
            // 0.407 of the parent width when diamonds are shown and 0.704 otherwise, and y is
            // 0.945 of the height.
            var rect = ((RectTransform)coinUI.transform);
            var xValue = isShowDiamond ? 0.407f : 0.704f;
            rect.anchorMin = new Vector2(xValue, 0.945f);
            rect.anchorMax = new Vector2(xValue, 0.945f);
        }
    }
}
