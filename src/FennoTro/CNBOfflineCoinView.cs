/*
 * Shows the offline-earnings window and pays out one of three choices: the adjusted base coins
 * through the back button, three times the raw amount for a diamond cost, or the shown multiplied
 * amount after a video ad. InitUI must be called with the raw offline coins. It first runs
 * AdjustMultipleShow to fill the base amount, the multiplier and the multiplied amount, then sets
 * the texts and wires the buttons. Every payout path disables all three buttons through
 * HasClickBtn and ends in AfterClickCollectCoins. That method plays the coin animation and closes
 * the window, and only then credits the coins, clears the offline state and invokes OnCloseWindow.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CNBWindow;
using CNBData;
using ZalleZa;
using CNBRoot;
using GiftVideoAds;

namespace FennoTro
{
    /// <summary>
    /// 离线收益界面
    /// </summary>
    public class CNBOfflineCoinView : CNBWindowBase
    {
        [SerializeField] Button diamondBtn;
        [SerializeField] Button getDouble;
        [SerializeField] Button backButton;
        [SerializeField] Text offlineCoins;
        [SerializeField] GameObject videoIcon;
        [SerializeField] Transform coinTarget;
        [SerializeField] Transform videoBtnContainer;
        [SerializeField] Text diamondNum;
        [SerializeField] Text diamondDes;
        [SerializeField] Text multiple;
        [SerializeField] Text multipleCoins;
        /// <summary>
        /// Window-open timestamp in UTC milliseconds, read by the back button handler to log how
        /// long the window stayed up.
        /// </summary>
        private long _showTime;
        /// <summary>
        /// 弹出界面时需要展示的广告id
        /// </summary>
        private string _OfflineVideoShowPlace = "OfflineCoinsDouble";
        /// <summary>
        /// 关闭方法
        /// </summary>
        public Action OnCloseWindow;
        /// <summary>
        /// 原始倍率
        /// </summary>
        private Vector2 _showBonusMultiple;
        /// <summary>
        /// 原始倍率加5s飞机存在倍率展示
        /// </summary>
        private int _showOriginCoinNum;
        /// <summary>
        /// 看广告领取的真实金币数
        /// </summary>
        private int _showMultipleCoinNum;
        //广告是否点击
        private bool hasClickVideo;
        void Awake()
        {
            OnAwake();
        }

        // Use this for initialization
        void Start()
        {
            OnStart();
        }

        /// <summary>
        /// 根据计算展示
        /// </summary>
        public void InitUI(int coin)
        {
            // Must run before any text below is set, because it fills _showOriginCoinNum,
            // _showMultipleCoinNum and the shown multiplier that those texts read.
            AdjustMultipleShow(coin);
            //获取界面展示时的时间
            _showTime = TimeUtils.GetCurrentUTCMilliSeconds();

            // Read once here and captured by the diamond handler below, so the price charged is
            // the one shown when the window opened.
            int offlineDiamondNum = CNBDataMananger.Instance.offlineDiamondCost;
            diamondNum.text = offlineDiamondNum.ToString();

            //钻石足够才显示钻石数量的阴影和颜色
            if(CNBDataMananger.Instance.Diamond < offlineDiamondNum)
            {
                // With too few diamonds, both outlines switch to a fixed grey, the button gets the
                // not-enough sprite and it is disabled; with enough, the prefab's own look is
                // kept.
                diamondNum.GetComponent<Outline>().effectColor = ColorUtil.HexToColor("#6b6b6bFF");
                diamondDes.GetComponent<Outline>().effectColor = ColorUtil.HexToColor("#6b6b6bFF");
                diamondBtn.GetComponent<Image>().sprite = CNBSpriteLoadHelper.LoadSprite("MainView", "update_btn_not_enough");
                diamondBtn.interactable = false;
            }

            //打点
            Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "show");

            backButton.onClick.AddListener(() =>
            {
                //计算界面展示时长
                float timeDiff = (TimeUtils.GetCurrentUTCMilliSeconds() - _showTime) / 1000f;
                //打点
                Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "collect");
                // Duration is logged in seconds with one decimal, e.g. a window open for 12,345 ms
                // logs "12.3".
                Singleton<EventLogger>.Instance.LogEvent("offline_dialog_duration", "duration", timeDiff.ToString("F1"));
                //按钮失效
                HasClickBtn();
                //领取原始金币
                AfterClickCollectCoins(_showOriginCoinNum);
            });
            //砖石翻倍按钮点击事件
            diamondBtn.onClick.AddListener(() =>
            {
                //打点
                Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "diamond_double");
                //钻石足够3倍
                if (CNBDataMananger.Instance.Diamond >= offlineDiamondNum)
                {
                    //按钮失效
                    HasClickBtn();
                    //扣除钻石
                    CNBDataMananger.Instance.Diamond -= offlineDiamondNum;
                    // The balance is checked again at click time. The payout is three times the
                    // raw coin argument, not the adjusted _showOriginCoinNum shown as the base
                    // amount.
                    AfterClickCollectCoins(coin*3);
                }
            });
            //看视频后翻倍按钮点击事件
            getDouble.onClick.AddListener(() =>
            {
                // Passes the multiplied amount computed by AdjustMultipleShow, the same figure
                // shown in multipleCoins.
                OnGetDoubleClick(_showMultipleCoinNum);
            });
            
            //初始化文本
            offlineCoins.text = "+ " + CNBDataMananger.Instance.NumberFormat(_showOriginCoinNum);
            //广告按钮预设体实例化具体参数设置
            GameObject videoButtonAnimation = Instantiate(AssetUtils.GetView("Animation/BtnFlashAnimation"), videoBtnContainer);
            RectTransform rectTransform = videoButtonAnimation.GetComponent<RectTransform>();
            rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            // The flash animation is anchored to the container's centre at a fixed 620 by 160
            // size.
            rectTransform.sizeDelta = new Vector2(620f, 160f);

            // After AdjustMultipleShow, x holds the display multiple, so a multiple of 3 shows
            // "x3".
            multiple.text = "x" + _showBonusMultiple.x;

            multipleCoins.text = CNBDataMananger.Instance.NumberFormat(_showMultipleCoinNum);
            //开关控制显示广告图标
            videoIcon.SetActive(CNBGlobalFunctionSwitchManager.Instance.ShowVideoIconSwitcher);
        }
        /// <summary>
        /// 看广告按钮
        /// </summary>
        void OnGetDoubleClick(int coin)
        {
            // Blocks repeated taps while an ad is in progress. The flag is cleared again only in
            // the branch that opens the no-video tip, so the player can retry from there.
            if(hasClickVideo)
            {
                return;
            }
            hasClickVideo = true;
            //打点
            Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "video_double");
            //视频广告是否加载好
            if (CNBADShowManager.Instance.IsVideoReady())
            {
                //展示视频广告
                CNBADShowManager.Instance.ShowVideo(_OfflineVideoShowPlace, (reward, hasShowVideo) =>
                {
                    //真实展示广告
                    if (hasShowVideo)
                    {
                        //打点
                        Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "video_double_showed");
                    }
                    //按钮失效
                    HasClickBtn();
                    // Both branches collect the same amount, so the multiplied coins are paid
                    // whether or not the ad reports a reward.
                    if (reward)
                    {
                        //领取金币
                        AfterClickCollectCoins(coin);
                    }
                    else
                    {
                        //领取金币
                        AfterClickCollectCoins(coin);
                    }
                });
            }
            else
            {
                // When no ad is ready and the no-ads switch is off, the multiplied coins are paid
                // without an ad; with the switch on, the player gets the no-video tip instead.
                if (!CNBGlobalFunctionSwitchManager.Instance.OfflineNoAdsSwitcher)
                {
                    //按钮失效
                    HasClickBtn();
                    AfterClickCollectCoins(coin);
                }
                else
                {
                    //视频广告为加载好提示网络检查
                    GameObject tipsView = CNBTopWindow.Instance.ShowView("CNBInternetLoadingView");
                    tipsView.GetComponent<CNBInternetLoadingView>().OnNoVideo();
                    hasClickVideo = false;
                }
            }
        }

        /// <summary>
        /// 按钮失效
        /// </summary>
        private void HasClickBtn()
        {
            // Disabling all three buttons keeps a second choice from starting another payout while
            // the animation runs.
            backButton.interactable = false;
            diamondBtn.interactable = false;
            getDouble.interactable = false;
        }

        /// <summary>
        /// 领取金币动画
        /// </summary>
        /// <param name="coin"></param>
        private void AfterClickCollectCoins(int coin)
        {
            // Coin particles fly from coinTarget to the package coin icon. After they arrive and a
            // further 0.5 s delay, the icon scales and the window closes.
            CNBCoinAnimationUtil.BlastParticleEffect(coinTarget, MonoSingleton<CNBUserPackage>.Instance.GetIcon(CNBUserPackage.PackageType.Coin).transform, () =>
            {
                StartCoroutine(CNBCoroutineUtil.DelayAction(0.5f, () =>
                {
                    MonoSingleton<CNBWindow.CNBUserPackage>.Instance.CoinScaleAnimation();
                    //关闭界面前执行动画方法
                    AfterCloseAnim = () =>
                    {
                        //真实领取奖励
                        CNBDataMananger.Instance.Coin += coin;

                        //销毁界面后重置离线状态置0
                        MonoSingleton<CNBOfflineDataManager>.Instance.CollectOfflineCoins();

                        //打点
                        Singleton<EventLogger>.Instance.OnGameBonus(coin, 4, 0, null);
                        //完成回调
                        if (null != OnCloseWindow)
                        {
                            OnCloseWindow();
                        }
                    };
                    //退场动画方法回调
                    Close();
                }));
            }, AnimationType.coin);
        }

        /// <summary>
        /// 动态展示
        /// </summary>
        /// <param name="coin"></param>
        private void AdjustMultipleShow(int coin)
        {
            //根据离线时长计算倍数
            _showBonusMultiple = MonoSingleton<CNBOfflineDataManager>.Instance.GetOfflineRewardMultiple();
            //调整原始金币
            _showOriginCoinNum = CNBMultipleShowManager.Instance.AdjustMultipleRewardShow(coin, _showBonusMultiple.x);

            //获取展示倍率
            int multipleShow = CNBMultipleShowManager.Instance.GetMultipleShow(_showBonusMultiple.x);

            //计算展示金币
            _showMultipleCoinNum = _showOriginCoinNum * multipleShow;

            // Replaces the multiplier's x with the display multiple and keeps y. Example: a base
            // of 1,000 coins and a display multiple of 3 give _showMultipleCoinNum 3,000 and the
            // label "x3".
            _showBonusMultiple = new Vector2(multipleShow, _showBonusMultiple.y);
        }
    }
}
