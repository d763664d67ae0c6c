/*
 * Runs the after-death result screen. On start it logs the failure, bumps the fail counter,
 * decides whether a spin entrance appears, wires the continue and double-coins buttons, and fills
 * in score, best score and level progress. Continue acts only once the Tip label is visible. It
 * then either closes this panel and opens the bonus view, closes an open bonus view, or runs the
 * result ad check and goes home, while _isQuiting blocks repeated taps. When the view is destroyed
 * it sends the failed-level tracking record and posts a package-visibility notification.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CNBData;
using BelmeRix;
using CNBWindow;
using ZalleZa;
using DG.Tweening;
using FennoTroSpin;
using CNBEventLgger;
using CNBRoot;
using GiftVideoAds;
using UnityEngine.SceneManagement;

namespace FennoTro
{
    /// <summary>
    /// 游戏死亡界面
    /// </summary>
    public class CNBResultView : CNBWindowBase
    {
        #region 具体UI控件初始化
        [SerializeField] Button getBonus;  //双倍金币按钮
        [SerializeField] Button continueBtn;  //主页按钮
        [SerializeField] Text curScore;   //本次得分
        [SerializeField] Text bestScore;  //最佳分数
        [SerializeField] Text curLevel;    //本次等级
        [SerializeField] Text nextLevel;   //下次等级
        [SerializeField] Text processText;    //进度条显示文本
        [SerializeField] Image process;   //升级进度条
        [SerializeField] GameObject titleBG;    //标题背景
		[SerializeField] GameObject bonusBG;     //看广告双倍背景
		[SerializeField] Text coinNum; // 双倍奖励金额
        [SerializeField] Text Tip;           // Tip : Spin again and watch ad if you have more spins
        [SerializeField] GameObject Content;     // 函店转盘两种类型展示区域
        
        [Header("CoinAnim")]
        [SerializeField] GameObject coinPreb;
        /// <summary>
        /// 双倍金币动画相关参数
        /// </summary>
        [SerializeField] Transform coinContainer;
        [SerializeField] Transform coinTarget;
        #endregion

        #region 其他变量
        Vector2 coinSize = new Vector2(65,69);
        //游戏数据金币与钻石的改变在结算界面关闭方法时候才真实的发送改变
        private bool _hasShowBonus;
        private bool _hasCloseBonus;
        /// <summary>
        /// Set while a transition or ad check is pending and cleared in its callback;
        /// AfterClickContinue returns at once while it is true.
        /// </summary>
        private bool _isQuiting;
        //当用户点击主页以后领取金币奖励等通知失效
        private bool _hasClickContinue;
        /// <summary>
        /// Coins (x) and diamonds (y) collected in the bonus view, stored by its AfterQuit
        /// callback. It stays zero if that callback never runs, and it is truncated to int for
        /// tracking.
        /// </summary>
        private Vector2 _afterGameCollections = Vector2.zero;
        private BelmeRixResultBonusView gameResultBonusView;
        #endregion

        #region initialization
        void Awake()
        {
            OnAwake();
        }
        // Use this for initialization
        void Start()
        {
            OnStart();
           
            //打点
            Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "level", MonoSingleton<BelmeRixData>.Instance.GameLevel + "");
            // Progress is logged as a truncated percent, e.g. 0.456 logs "45", while RefreshUI
            // rounds the same value to 46.
            Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "progress", ((int)(MonoSingleton<BelmeRixController>.Instance.CurUpGradeProcess * 100)) + "");
            //死亡结算界面展示
            Singleton<EventLogger>.Instance.LogEvent("dialog_after_death","action", "show");
            //开始游戏时候打点
            Singleton<EventLogger>.Instance.LogEvent("play_game", "action", "fail");

            //关卡失败打点
            Singleton<EventLogger>.Instance.OnFailGameLevel("cnb_level_" + MonoSingleton<BelmeRixData>.Instance.GameLevel);

            // Incremented once each time a result screen starts.
            MonoSingleton<BelmeRixData>.Instance.CurLevelPlayGameFailTimes++;
            //spinUI隐藏
            Tip.gameObject.SetActive(false);
            //判断转盘展示情况领
            CheckSpinShow();
			
			//双倍奖励默认未展示
            bonusBG.SetActive(false);
            //看视频双倍金币按钮点击回调方法
            //CNBUI 刷新
            if (MonoSingleton<BelmeRixController>.Instance.CanShowGameResultBonus() && GiftVideoAdsHelper.Instance.IsVideoReady("global"))
            {
                // coinNum is filled only when the controller allows a bonus and the "global" video
                // is ready; it shows double the run's coins, e.g. 120 becomes "240".
                bonusBG.SetActive(false);
                //双倍奖励金额展示
                coinNum.text = (MonoSingleton<BelmeRixController>.Instance.CurCoin * 2).ToString(); ;
            }

            //下次继续点击按钮点击回调方法
            continueBtn.onClick.AddListener(() =>
            {
                AfterClickContinue();
            });
            //领取双倍按钮点击回调方法
            getBonus.onClick.AddListener(() =>
            {
                Singleton<EventLogger>.Instance.LogEvent("dialog_after_death", "action", "video_double");

                // Coins are doubled in two ways: after an ad only if it reports a reward, or
                // straight away when no video is ready.
                if (CNBADShowManager.Instance.IsVideoReady())
                {
                    CNBADShowManager.Instance.ShowVideo("ResultDoubleCoins", (reward, video) =>
                    {
                        if (reward)
                        {
                            AfterClickDoubleCoins();
                        }
                    });
                }
                else
                {
                    AfterClickDoubleCoins();
                }
            });
            //CNBUI 刷新
            RefreshUI();
        }
        /// <summary>
        /// 转盘UI展示具体处理逻辑
        /// </summary>
        private void CheckSpinShow()
        {
            // The spin entrance appears only if a spin is ready, the spin guide was shown and
            // video spins remain, and Tip then appears after 1.3 s. Continue ignores taps while
            // Tip is hidden, so this delay also holds back leaving the screen.
            if (MonoSingleton<CNBSpinDataManager>.Instance.SpinIsReady() && MonoSingleton<CNBData.BelmeRixData>.Instance.HasShowSpinGuide && MonoSingleton<CNBSpinDataManager>.Instance.CurRemainVideoSpinTimes > 0)
            {
                GameObject itemObj = AssetUtils.AddViewByPrefab(AssetUtils.GetPrefabView("Spin/CNBFunctionEntrance"), Content);
                GameObject spinContainer = GameUIUtils.CollectAllGameObjects(itemObj)["CNBLuckySpinContainer"];
                spinContainer.GetComponent<CNBSpinEnterContainer>().ShowPlace = "result";
                //展示spinUI，延后1.3s显示
                StartCoroutine(CNBCoroutineUtil.DelayAction(1.3f, () => {
                    Tip.gameObject.SetActive(true);
                }));
            }
            else
            {
                //没有展示UI转盘
                Tip.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// CNBUI 刷新
        /// </summary>
        private void RefreshUI()
        {
            int curScoreInt = Convert.ToInt32(MonoSingleton<BelmeRixController>.Instance.CurScore);
            //刷新本次游戏分值
            curScore.text = curScoreInt.ToString();
            //刷新当前最高分
            if (curScoreInt > MonoSingleton<BelmeRixData>.Instance.BestScore)
            {
                // The best score is replaced only by a strictly higher score; a tie shows the
                // stored best.
                MonoSingleton<BelmeRixData>.Instance.BestScore = Convert.ToInt32(curScoreInt);
                bestScore.text = "New Record!";
            }
            else
            {
                bestScore.text = "Best Score: " + MonoSingleton<BelmeRixData>.Instance.BestScore;
            }

            //CNB每日登入数据刷新
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyScore += curScoreInt;

            curLevel.text = MonoSingleton<BelmeRixData>.Instance.GameLevel.ToString();
            nextLevel.text = (MonoSingleton<BelmeRixData>.Instance.GameLevel + 1).ToString();
            process.fillAmount = process.fillAmount = MonoSingleton<BelmeRixController>.Instance.CurUpGradeProcess;
            // The shown percent is rounded by Convert.ToInt32, e.g. 0.456 gives "46% completed".
            processText.text = string.Format("{0}% completed", Convert.ToInt32(MonoSingleton<BelmeRixController>.Instance.CurUpGradeProcess * 100));
        }

        /// <summary>
        /// 领取金币奖励
        /// </summary>
        private void AfterClickContinue()
        {
            
            if (_isQuiting)
            {
                return;
            }
            //Spin继续点击
            if (Tip.gameObject.activeSelf)
            {
                //积分墙不展示
                if (null == WindowManager.GetView("BelmeRixResultBonusView")
                    && MonoSingleton<BelmeRixController>.Instance.CanShowGameResultBonus() && !_hasShowBonus && !_hasClickContinue)
                {
                    // On the first tap with a bonus available, Tip is hidden and the flags are
                    // set. Opening the bonus view is deferred to AfterDismissAnim, which is
                    // assigned before CloseContainer(true) is called.
                    Tip.gameObject.SetActive(false);
                    _hasShowBonus = true;
                    _isQuiting = true;

                    //展示积分墙
                    AfterDismissAnim = () =>
                    {
                        GameObject go = WindowManager.ShowView("BelmeRixResultBonusView", WindowManager.NormalWindowDistance);
                        gameResultBonusView = go.GetComponent<BelmeRixResultBonusView>();
                        gameResultBonusView.SetBonusFrom(BelmeRixResultBonusView.BonusFromType.GameOver);
                        gameResultBonusView.AfterEnter = () =>
                        {
                        };
                        gameResultBonusView.AfterQuit = (hasCollect, afterGameCollections) =>
                        {
                            // If the player collected in the bonus view, nothing here leaves the
                            // screen; otherwise the result ad check runs and then goes home.
                            _afterGameCollections = afterGameCollections;
                            //没有激活 检查广告
                            if (!hasCollect)
                            {
                                CNBADShowManager.Instance.CheckResultAd(() =>
                                {
                                    _isQuiting = false;
                                    GotoHome();
                                });
                            }
                        };
                        // Cleared once the bonus view is up, so continue can act again.
                        _isQuiting = false;
                    };

                    CloseContainer(true);
                }
                else if (_hasShowBonus && null != WindowManager.GetView("BelmeRixResultBonusView"))
                {
                    // With the bonus view already open, a tap closes it instead of opening another
                    // one.
                    _isQuiting = true;
                    gameResultBonusView.Close();
                }
                else
                {
                    // Otherwise the tap logs continue, runs the result ad check and goes home when
                    // that check calls back.
                    _isQuiting = true;

                    //打点
                    Singleton<EventLogger>.Instance.LogEvent("dialog_after_death", "action", "continue");
                    CNBADShowManager.Instance.CheckResultAd(() =>
                    {
                        _isQuiting = false;
                        GotoHome();
                    });
                }
            }
        }
        /// <summary>
        /// 自定义跟踪游戏失败Track
        /// </summary>
        private void TrackXiCustomGameOverEvent()
        {
            int inGameCoins = MonoSingleton<BelmeRixController>.Instance.CurCoin;
            int diamondCoins = MonoSingleton<BelmeRixController>.Instance.CurDiamond;
            // The tracking record holds in-game coins and diamonds, bonus-view collections
            // truncated to whole numbers, and progress as a truncated percent.
            CNBGainCollectionModel model = new CNBGainCollectionModel
            {
                in_game_coins = inGameCoins.ToString(),
                in_game_diamonds = diamondCoins.ToString(),
                after_game_coins = ((int)_afterGameCollections.x).ToString(),
                after_game_diamonds = ((int)_afterGameCollections.y).ToString(),
                progress = ((int)(MonoSingleton<BelmeRixController>.Instance.CurUpGradeProcess * 100)) + ""
            };
            Singleton<CNBXiCustionTrackHelper>.Instance.TrackFailLevel(BelmeRixType.normal, model);
        }

        /// <summary>
        /// 结算界面退场动画结束时 回调
        /// </summary>
        private void FinishQuitAnim()
        {
			GotoHome();
		}

        /// <summary>
        /// 界面退出
        /// </summary>
        void GotoHome()
        {
            //清除游戏内gameitem
            MonoSingleton<BelmeRixController>.Instance.ResetGame();

            //首页界面背景显示从远往近
            AfterCloseAnim = () =>
            {
                WindowManager.CloseView("CNBScoreView");
                WindowManager.ShowView("HomeView/CNBHomeView", WindowManager.NormalWindowDistance);
            };
            // Game items are reset first. Closing the score view and showing home happen in
            // AfterCloseAnim, which is set before Close().
            Close();
        }

        #endregion
        #region Button Listener
        /// <summary>
        /// 领取2x
        /// </summary>
        private void AfterClickDoubleCoins()
        {
            //金币领取动画
            CNBCoinAnimationUtil.MoveCoinAni(MonoSingleton<BelmeRixController>.Instance.CurCoin * 2, coinContainer, transform.position, coinTarget.position, () =>
            {
                //领取后开始执行金币scale动画
                MonoSingleton<CNBUserPackage>.Instance.CoinScaleAnimation();
            }, () =>
            {
                //背景垂直飞出
                Sequence seq = DOTween.Sequence();
                // The panel slides slightly left in 0.15 s, then off to x 1080 in 0.05 s;
                // SetUpdate(true) keeps it on unscaled time.
                seq.Append(bonusBG.transform.DOLocalMoveX(-50f, 0.15f));
                seq.Append(bonusBG.transform.DOLocalMoveX(1080, 0.05f));
                seq.SetEase(Ease.OutCirc);
                seq.SetUpdate(true);

                //打点
                Singleton<EventLogger>.Instance.OnGameBonus((int)(MonoSingleton<BelmeRixController>.Instance.CurCoin * 2), 3, 0, null);
                // The credited amount is read from CurCoin when this callback runs and doubled,
                // the same figure the coin animation used.
                Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "action", "action");
                //添加对应游戏关卡双倍金币
                CNBDataMananger.Instance.Coin += (int)(MonoSingleton<BelmeRixController>.Instance.CurCoin * 2);
            }, ZalleZa.AnimationType.coin);
        }
        #endregion
        //每次进入结算界面的时候需要发送消息结算界面显示了（CompleteGameView.cs发送的消息能够接受到该消息 在GamePauseMono.cs接受）
        private void OnDestroy()
        {
            // Tracking runs on destroy, so it records whatever _afterGameCollections holds at that
            // point.
            TrackXiCustomGameOverEvent();
            Hashtable hashtable = new Hashtable();
            hashtable.Add("isShow", true);
            // Posts isShow = true on the package show-state notification each time this view is
            // destroyed.
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, hashtable);
        }
    }
}
