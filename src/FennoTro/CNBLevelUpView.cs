/*
 * Runs the level-cleared screen. Awake tints the side shades from the current map skin, checks
 * remote config to see whether a rate-us prompt applies at this level, updates the score texts,
 * adds a result progress bar and plays an entry tween that ends by enabling the buttons. Each tap
 * on the continue button moves one step along a chain: the rate-us window if allowed, then the
 * result bonus window once, then closing that window, and finally an upgrade-ad check followed by
 * a transition into ContinueGame. ContinueGame hides the UI and posts level completion, but the
 * view stays open so that a later finger down, in the UpGrade status, can close it and resume
 * play. _isQuiting drops continue taps while a step is in flight, and OnDestroy undoes the
 * diamond-state notification and the top and bottom containers.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GiftClient;
using UnityEngine.SceneManagement;
using ZalleZa;
using BelmeRix;
using CNBData;
using CNBEventLgger;
using CNBRoot;
using CNBWindow;

namespace FennoTro
{
public class CNBLevelUpView : MonoBehaviour
    {
        [SerializeField] private Text tip;
        [SerializeField] private Text title;
        [SerializeField] private Text curScore;
        [SerializeField] private Text bestScore;
        [SerializeField] private Image mask;
        [SerializeField] private GameObject RateUs;
        [SerializeField] private GameObject Tip;
        [SerializeField] private GameObject container;
        [SerializeField] private GameObject titleBG;
        [SerializeField] private GameObject levelBG;
        [SerializeField] private GameObject bottomBG;
        [SerializeField] private GameObject shadeL;
        [SerializeField] private GameObject shadeR;
        [SerializeField] private CNBHomeEnterGameHolder _enterGameHolder;
        [SerializeField] private Button continueBtn;
        [SerializeField] private ParticleSystem levelUpParticle;
        [Header("Rate Us")]
        [SerializeField] private Text RateUsReward;
        [SerializeField] private GameObject RateUsActionBtn;

        /// <summary>
        /// Looping wobble built in Start. It loops forever, so OnDestroy must kill it.
        /// </summary>
        private Sequence tipAnimation;
        /// <summary>
        /// BottomObj and TopObj are assigned only when the bonus window opens. ContinueGame tests
        /// BottomObj for null before dismissing both.
        /// </summary>
        private GameObject BottomObj;
        private GameObject TopObj;
        /// <summary>
        /// x holds the after-game coins and y the diamonds, as the bonus window's AfterQuit hands
        /// them back. Both stay zero if the bonus never runs.
        /// </summary>
        private Vector2 _afterGameCollections = Vector2.zero;

        /// <summary>
        /// Set when the rate button is tapped. Together with _hasRateUs it lets OnApplicationFocus
        /// grant the reward once, when the player returns from the store.
        /// </summary>
        private bool _startRating;
        private bool _hasRateUs;
        private int _rateUsRewardValue;
        /// <summary>
        /// Makes sure the rate-us cancel event is logged at most once per view.
        /// </summary>
        private bool _hasLogRateUsCancel;
        
        [Header("CoinAnim")]
        [SerializeField] private Transform coinContainer;
        /// <summary>
        /// Set five seconds after ContinueGame. It makes OnFingerDown slide the hint away before
        /// resuming.
        /// </summary>
        private bool _showEnterGameHolder;
        /// <summary>
        /// Set only in ContinueGame. Finger-downs before that do nothing.
        /// </summary>
        private bool _startGame;
        private bool _hasShowBonus;
        /// <summary>
        /// While true, AfterClickContinueBtn returns at once, so taps during a transition are
        /// ignored.
        /// </summary>
        private bool _isQuiting;
        private bool _stopPlayAudio;
        /// <summary>
        /// Computed in Awake. Drives the paired show and hide diamond-state notifications in Awake
        /// and OnDestroy.
        /// </summary>
        private bool _isGetDiamond;

        private BelmeRixResultBonusView gameResultView;
        private bool canShowRateUs;

        void Awake()
        {
            //阴影颜色
            shadeL.GetComponent<Image>().color = ColorUtil.HexToColor(CNBSkinManager.Instance.MapConditionDic[CNBDataMananger.Instance.CurrentMapSkinID].ShadowColor);
            // Both shades get the same colour, looked up by the current map skin ID.
            shadeR.GetComponent<Image>().color = ColorUtil.HexToColor(CNBSkinManager.Instance.MapConditionDic[CNBDataMananger.Instance.CurrentMapSkinID].ShadowColor);
            RateUs.SetActive(false);
            
            // 判断是否需要Rate Us
            var remoteConfig = GiftConfigCache.Instance.RemoteConfig;
            // Without remote config, or without a like bonus entry, canShowRateUs stays false and
            // the continue chain skips the rate-us step.
            if (remoteConfig != null && remoteConfig.bonus_config.like_bonus != null)
            {
                var likeBonus = remoteConfig.bonus_config.like_bonus;
                if (likeBonus.enable)
                {
                    // Equality, not at-least: the prompt appears only on exactly the configured
                    // level.
                    if (MonoSingleton<BelmeRixData>.Instance.GameLevel == likeBonus.effect_requirement.level)
                    {
                        canShowRateUs = true;
                        _rateUsRewardValue = likeBonus.reward;
                        RateUsReward.text = _rateUsRewardValue.ToString();
                        // The handler disables the button so a second tap cannot reopen the store.
                        // The reward is not paid here but later, through OnApplicationFocus.
                        RateUsActionBtn.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            _startRating = true;
                            Singleton<EventLogger>.Instance.LogEvent("dialog_rate_us", "action", "rate");
                            OpenAppStore(Application.identifier);
                            RateUsActionBtn.GetComponent<Button>().interactable = false;
                        });
                        // When the rate-us window finishes its dismiss animation, this runs the
                        // same bonus-window setup as the continue button's second branch, so the
                        // bonus can follow without another tap.
                        RateUs.GetComponent<CNBWindowBase>().AfterDismissAnim = () =>
                        {
                            // 判断是否有Bonus弹出
                            if (MonoSingleton<BelmeRixController>.Instance.CanShowGameResultBonus())
                            {
                                _isQuiting = true;
                                _hasShowBonus = true;
                                
                                GameObject go = WindowManager.ShowView("BelmeRixResultBonusView", WindowManager.NormalWindowDistance);
                                gameResultView = go.GetComponent<BelmeRixResultBonusView>();
                                BottomObj = WindowManager.ShowView("HomeView/CNBMainBottomContainer", WindowManager.NormalWindowDistance);
                                TopObj = WindowManager.ShowView("HomeView/TopContainer", WindowManager.NormalWindowDistance);

                                gameResultView.SetBonusFrom(BelmeRixResultBonusView.BonusFromType.LevelUp);
                                gameResultView.AfterEnter = () =>
                                {
                                    _isQuiting = false;
                                };
                                // Not collecting goes through the upgrade-ad check into
                                // ContinueGame. Collecting hides the containers, clears the mask
                                // and shows the tip again, so the player continues with another
                                // tap.
                                gameResultView.AfterQuit = (hasCollect, afterGameCollections) => 
                                {
                                    _afterGameCollections = afterGameCollections;
                                
                                    if (!hasCollect)
                                    {
                                        CNBADShowManager.Instance.CheckUpgradeAd(() =>
                                        {
                                            MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(ContinueGame);
                                        });
                                    }
                                    else
                                    {
                                        BottomObj.GetComponent<ValtaNo.CNBInOutAnim>().Dismiss();
                                        TopObj.GetComponent<CNBMainTopContainer>().Dismiss();
                                        mask.DOFade(0,0).SetUpdate(true);
                                        Tip.gameObject.SetActive(true);
                                        _isQuiting = false;
                                    }
                                };

                                // Cleared right after the setup, so taps are not blocked while the
                                // bonus window enters.
                                _isQuiting = false;
                            }
                        };
                    }
                }
            }
            // Both buttons stay disabled until the final callback of the entry sequence.
            continueBtn.interactable = false;
            RateUsActionBtn.GetComponent<Button>().interactable = false;
            RefreshScoreUI();

            // The progress bar is created as a child of levelBG, and OnLevelUp is called right
            // after it is created.
            var resultProcess   = AssetUtils.GetView("ResultProcess/CNBResultProcess");

            var process         = Instantiate(resultProcess, levelBG.transform);
            process.GetComponent<CNBResultProcess>().OnLevelUp();
            // True on every fifth level: for example, GameLevel 10 gives true and 11 gives false.
            _isGetDiamond = MonoSingleton<BelmeRixData>.Instance.GameLevel % 5 == 0;
            // The shades grow from zero together; Insert at 0 lines them up. SetUpdate(true) lets
            // the tween run even when Time.timeScale is zero.
            DOTween.Sequence()
                .Append(shadeL.transform.DOScale(0,0.6f).From())
                .Insert(0,shadeR.transform.DOScale(0,0.6f).From())
                .SetUpdate(true);
            var seq = DOTween.Sequence();

            // Timeline: after a 0.1 s wait, the container drops in from Y 1920 until 0.6 s. The
            // title then bounces 25 up and back from 0.6 to 0.9 s. From 0.5 s, absolute inserts
            // bounce and tilt levelBG and shift bottomBG 70 down. The return tweens use the Y
            // values captured now, so they land back on the starting positions.
            seq.AppendInterval(0.1f)
                .Append(container.transform.DOLocalMoveY(1920,0.5f).From().SetEase(Ease.InQuart))
                .Append(titleBG.transform.DOLocalMoveY(titleBG.transform.localPosition.y + 25 ,0.15f).SetEase(Ease.OutQuart))
                .Append(titleBG.transform.DOLocalMoveY(titleBG.transform.localPosition.y,0.15f).SetEase(Ease.InQuart))
                .Insert(0.6f,titleBG.transform.DOLocalRotate(new Vector3(0,0,1),0.15f).SetEase(Ease.OutQuart))
                .Insert(0.75f,titleBG.transform.DOLocalRotate(new Vector3(0,0,0),0.15f).SetEase(Ease.InQuart))
                .Insert(0.5f,levelBG.transform.DOLocalMoveY(levelBG.transform.localPosition.y + 25,0.15f).SetEase(Ease.OutQuart))
                .Insert(0.65f,levelBG.transform.DOLocalMoveY(levelBG.transform.localPosition.y,0.15f).SetEase(Ease.InQuart))
                .Insert(0.5f,levelBG.transform.DOLocalRotate(new Vector3(0,0,1),0.15f).SetEase(Ease.OutQuart))
                .Insert(0.65f,levelBG.transform.DOLocalRotate(new Vector3(0,0,0),0.15f).SetEase(Ease.InQuart))
                .Insert(0.55f,bottomBG.transform.DOLocalMoveY(bottomBG.transform.localPosition.y - 70,0.05f))
                .InsertCallback(0.5f, () =>
                {
                    HQSound.PlaySound("CNBLevelUpAudio",0.5f);
                }).SetUpdate(true).AppendCallback(() =>
                {
                    // Runs when the sequence ends, at about 0.9 s. Only now can the player tap
                    // continue or rate.
                    levelUpParticle.Play();
                    continueBtn.interactable = true;
                    RateUsActionBtn.GetComponent<Button>().interactable = true;
                    process.GetComponent<CNBResultProcess>().MoveProcessWhenLevelUp();
                });

            //写入钻石表状态
            if (_isGetDiamond)
            {
                // The isShow flag goes out as a Hashtable payload. OnDestroy posts the same
                // notification with false.
                Hashtable showDiamondState = new Hashtable()
                {
                    {"isShow", true}
                };
                NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, showDiamondState);
            }
        }

        /// <summary>
        /// Builds a store URI from the app's package identifier. While the store is open, the app
        /// loses focus.
        /// </summary>
        public static void OpenAppStore(string appID) 
        {
            Application.OpenURL("market://details?id=" + appID);
        }

        void OnApplicationFocus(bool hasFocus)
        {
            // Pays out only after rating has started, and only once. The 0.5 s Invoke refers to
            // CollectRateUsReward by name, so renaming that method breaks it without a compile
            // error.
            if (_startRating && hasFocus && !_hasRateUs)
            {
                _hasRateUs = true;
                Invoke("CollectRateUsReward", 0.5f);
            }
        }
        
        private void CollectRateUsReward()
        {
            // Coins fly from coinContainer to the coin icon of the user package. Half a second
            // after landing, the icon pulses, the rate-us window is dismissed (which runs
            // AfterDismissAnim), and the reward is added to Coin.
            CNBCoinAnimationUtil.BlastParticleEffect(coinContainer, 
                MonoSingleton<CNBUserPackage>.Instance.GetIcon(CNBUserPackage.PackageType.Coin).transform, ()=>
                {
                    StartCoroutine(CNBCoroutineUtil.DelayAction(0.5f, () =>
                    {
                        MonoSingleton<CNBUserPackage>.Instance.CoinScaleAnimation();
                        RateUs.GetComponent<CNBWindowBase>().Dismiss();
                        MonoSingleton<CNBUserPackage>.Instance.CoinScaleAnimation();
                        CNBDataMananger.Instance.Coin += _rateUsRewardValue;
                    }));
                }, AnimationType.coin);
        }

        void Start()
        {
            Singleton<EventLogger>.Instance.LogEvent("dialog_level_up", "action", "show");
            // FingerDownDetector sends its messages to this GameObject, which is how OnFingerDown
            // gets called.
            base.gameObject.AddComponent<FingerDownDetector>().MessageTarget = base.gameObject;
            
            continueBtn.onClick.AddListener(AfterClickContinueBtn);
            // The cleared level is shown as one below GameLevel: GameLevel 8 displays "LEVEL 7
            // CLEARED!".
            title.text = string.Format("LEVEL {0} CLEARED!", MonoSingleton<BelmeRixData>.Instance.GameLevel - 1);
            tipAnimation = DOTween.Sequence();
            // Each loop waits 1.5 s, then rocks ±6° and settles, about 2.24 s per cycle. The wait
            // repeats too, because SetLoops(-1) replays the whole sequence.
            tipAnimation.AppendInterval(1.5f).
                Append(tip.transform.DORotate(Vector3.forward * -6, 0.1f)).
                Append(tip.transform.DORotate(Vector3.forward * 6, 0.18f)).
                Append(tip.transform.DORotate(Vector3.forward * -6, 0.18f)).
                Append(tip.transform.DORotate(Vector3.forward * 6, 0.18f)).
                Append(tip.transform.DORotate(Vector3.zero, 0.1f)).
                SetEase(Ease.Linear).
                SetLoops(-1);
        }

        private void RefreshScoreUI()
        {
            int score = System.Convert.ToInt32(MonoSingleton<BelmeRixController>.Instance.CurScore);
            curScore.text = score.ToString();
            // The test is strictly greater, so a tie shows the old best. The new best is stored as
            // soon as Awake runs, before any button is pressed.
            if (score > BelmeRixData.Instance.BestScore)
            {
                BelmeRixData.Instance.BestScore = System.Convert.ToInt32(score);
                bestScore.text = "New Record!";
            }
            else
            {
                bestScore.text = "Best Score: " + BelmeRixData.Instance.BestScore;
            }
        }

        private void AfterClickContinueBtn()
        {
            if (_isQuiting)
            {
                return;
            }
            HQSound.StopAudio("CNBLevelUpAudio");
            Singleton<EventLogger>.Instance.LogEvent("dialog_level_up", "action", "continue");

            // If rating started and the player then continues, a rate-us cancel is logged once.
            if (_startRating && !_hasLogRateUsCancel)
            {
                _hasLogRateUsCancel = true;
                Singleton<EventLogger>.Instance.LogEvent("dialog_rate_us", "action", "cancel");
            }

            // Order of the chain: the rate-us window if allowed and not yet open; otherwise the
            // bonus window if it is neither shown nor open and the controller allows it; otherwise
            // close an open bonus window; otherwise run the ad check and transition.
            if (canShowRateUs && !RateUs.activeSelf)
            {
                tip.gameObject.SetActive(false);
                mask.DOFade(0.8f, 0.34f).SetUpdate(true);
                RateUs.SetActive(true);
            }
            else if (!WindowManager.GetView("BelmeRixResultBonusView")
                     && !_hasShowBonus
                     && MonoSingleton<BelmeRixController>.Instance.CanShowGameResultBonus())
            {
                tip.gameObject.SetActive(false);
                _isQuiting = true;
                _hasShowBonus = true;
                
                mask.DOFade(0.8f, 0.34f).SetUpdate(true);
                GameObject go = WindowManager.ShowView("BelmeRixResultBonusView", WindowManager.NormalWindowDistance);
                gameResultView = go.GetComponent<BelmeRixResultBonusView>();
                BottomObj = WindowManager.ShowView("HomeView/CNBMainBottomContainer", WindowManager.NormalWindowDistance);
                TopObj = WindowManager.ShowView("HomeView/TopContainer", WindowManager.NormalWindowDistance);

                gameResultView.SetBonusFrom(BelmeRixResultBonusView.BonusFromType.LevelUp);
                gameResultView.AfterEnter = () =>
                {
                    _isQuiting = false;
                };
                gameResultView.AfterQuit = (hasCollect, afterGameCollections) => 
                {
                    _afterGameCollections = afterGameCollections;
                
                    if (!hasCollect)
                    {
                        CNBADShowManager.Instance.CheckUpgradeAd(() =>
                        {
                            MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(ContinueGame);
                        });
                    }
                    else
                    {
                        BottomObj.GetComponent<ValtaNo.CNBInOutAnim>().Dismiss();
                        TopObj.GetComponent<CNBMainTopContainer>().Dismiss();
                        mask.DOFade(0,0).SetUpdate(true);
                        Tip.gameObject.SetActive(true);
                        _isQuiting = false;
                    }
                };

                _isQuiting = false;
            }
            else if (_hasShowBonus && WindowManager.GetView("BelmeRixResultBonusView"))
            {
                _isQuiting = true;
                TrackXiCustomLevelUpEvent();
                gameResultView.Close();
            }
            else
            {
                // _isQuiting stays true until ContinueGame clears it, so repeated taps cannot
                // start a second transition.
                _isQuiting = true;
                CNBADShowManager.Instance.CheckUpgradeAd(() =>
                {
                    MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(ContinueGame);
                });
            }
        }
        
        // 上报关卡结束事件
        private void TrackXiCustomLevelUpEvent()
        {
            // 底部统计
            int inGameCoin = MonoSingleton<BelmeRixController>.Instance.CurCoin;
            int inGameDiamond = MonoSingleton<BelmeRixController>.Instance.CurDiamond;
            // The event sends every figure as a string, with progress fixed at 100.
            CNBGainCollectionModel gainCollectionModel = new CNBGainCollectionModel()
            {
                in_game_coins = inGameCoin.ToString(),
                in_game_diamonds = inGameDiamond.ToString(),
                after_game_coins = ((int) _afterGameCollections.x).ToString(),
                after_game_diamonds = ((int) _afterGameCollections.y).ToString(),
                progress = 100.ToString()
            };
            Singleton<CNBXiCustionTrackHelper>.Instance.TrackEndLevel(BelmeRixType.normal, gainCollectionModel);
        }

        private void ContinueGame()
        {
            // This hides the level-up visuals but does not close the view. The view has to stay
            // alive to catch the finger down that resumes play.
            _isQuiting = false;
            shadeL.SetActive(false);
            shadeR.SetActive(false);
            container.SetActive(false);
            mask.DOFade(0, 0.34f).SetUpdate(true);
            // BottomObj is null when the bonus window never opened. TopObj is assigned together
            // with it.
            if (BottomObj != null)
            {
                BottomObj.GetComponent<ValtaNo.CNBInOutAnim>().Dismiss();
                TopObj.GetComponent<CNBMainTopContainer>().Dismiss();
            }
            Destroy(levelUpParticle.gameObject);
            tip.gameObject.SetActive(false);
            _startGame = true;
            // Tells listeners the level is complete. The enter-game hint is then scheduled by
            // method name five seconds later.
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnCompleteLevel);
            Invoke("ShowEnterGameHolder", 5f);
        }

        void OnDestroy()
        {
            // Kills the endless tip loop so it does not keep tweening a destroyed transform.
            tipAnimation.Kill(false);
            // Closing by path works whether or not these containers were ever opened.
            WindowManager.CloseView("HomeView/CNBMainBottomContainer");
            WindowManager.CloseView("HomeView/TopContainer");
            //关闭钻石表状态
            if (_isGetDiamond)
            {
                Hashtable showDiamondState = new Hashtable()
                {
                    {"isShow", false}
                };
                NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, showDiamondState);
            }
        }

        private void ShowEnterGameHolder()
        {
            _showEnterGameHolder = true;
            _enterGameHolder.StartAinm();
            // Nudges the hint 50 to the right, then snaps it back to 0.
            DOTween.Sequence().Append(_enterGameHolder.gameObject.transform.DOLocalMoveX(50, 0.15f)).Append(_enterGameHolder.transform.DOLocalMoveX(0, 0.05f)).SetUpdate(true).SetEase(Ease.OutCirc);
        }

        void RealGame()
        {
            // Closing this view triggers OnDestroy before the controller resumes the game.
            WindowManager.CloseView("CNBLevelUpView");
            MonoSingleton<BelmeRixController>.Instance.GameContinueAfterLevelUpGrade();
        }

        public void OnFingerDown(FingerDownEvent downEvent)
        {
            if (_showEnterGameHolder)
            {
                // If the hint is showing, it first slides 50 left and then off to x 1080, and play
                // resumes only when that finishes. The touch stored in downEvent is used for the
                // resume either way.
                DOTween.Sequence().Append(_enterGameHolder.gameObject.transform.DOLocalMoveX(-50, 0.15f)).Append(_enterGameHolder.transform.DOLocalMoveX(1080, 0.05f)).SetEase(Ease.OutCirc).SetUpdate(true).OnComplete(() =>
                {
                    _enterGameHolder.gameObject.SetActive(false);
                    if (MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.UpGrade && _startGame)
                    {
                        var fingerPostion = downEvent.Finger.Position;
                        // The gun carriage moves to the finger's x before the view closes. The
                        // launcher then gets this same touch, so firing starts from it.
                        MonoSingleton<CNBGunCarriage>.Instance.MoveGunCarriage(fingerPostion.x, true, false);
                        RealGame();
                        MonoSingleton<CNBBulletLauncher>.Instance.OnFingerDown(downEvent);
                    }
                });
            }
            else
            {
                if (MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.UpGrade && _startGame)
                {
                    var fingerPostion = downEvent.Finger.Position;
                    MonoSingleton<CNBGunCarriage>.Instance.MoveGunCarriage(fingerPostion.x, true, false);
                    RealGame();
                    MonoSingleton<CNBBulletLauncher>.Instance.OnFingerDown(downEvent);
                }
            }
            
        }
    }
}
