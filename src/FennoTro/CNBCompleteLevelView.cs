/*
 * Runs the level-cleared dialog from its intro animation through to resuming play. Awake lays out
 * the panels and optionally shows a rate-us offer driven by remote config; Start fills the level
 * texts and starts the tip animations. The continue button then goes one of three ways: into a
 * result-bonus view, closing that view, or an ad check followed by ContinueGame. The _isQuiting,
 * _hasShowBonus and _startGame flags carry state between these steps and guard against repeated
 * taps. Play only resumes on the first finger-down after ContinueGame's mask callback has run.
 */
using System.Collections;
using ValtaNo;
using ZalleZa;
using CNBWindow;
using DG.Tweening;
using GiftClient;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CNBData;
using BelmeRix;
using CNBRoot;

namespace FennoTro
{
    public class CNBCompleteLevelView : CNBWindowBase
    {
        [SerializeField] private Text curLevel;
        [SerializeField] private Text nextLevel;
        [SerializeField] private Text des;
        [SerializeField] private Text tip;
        [SerializeField] private Image process;
        [SerializeField] private GameObject Congratulation;
        [SerializeField] private GameObject RateUs;
        [SerializeField] private GameObject Tip;
        [SerializeField] private GameObject Container;
        [SerializeField] private CNBHomeEnterGameHolder _enterGameHolder;
        [SerializeField] private ParticleSystem starEffect;
        [SerializeField] private Button continueBtn;
        
        [Header ("Rate Us")]
        [SerializeField] private Text RateUsReward;
        [SerializeField] private GameObject RateUsActionBtn;

        private Sequence tipAnimation;
        private GameObject BottomObj;
        private GameObject TopObj;
        
        /// <summary>
        /// Set once the rate button opens the store; OnApplicationFocus reads it to pay the reward
        /// and AfterClickContinueBtn reads it to log a cancel.
        /// </summary>
        private bool _startRating;
        /// <summary>
        /// Makes the rate-us reward pay out at most once, even if focus returns many times.
        /// </summary>
        private bool _hasRateUs;
        private int _rateUsRewardValue;
        private bool _hasLogRateUsCancel;

        [Header("CoinAnim")] 
        [SerializeField] private GameObject coinPreb;
        [SerializeField] private Transform coinContainer;
        [SerializeField] private Transform coinTarget;
        private Vector2 coinSize = new Vector2(65,69);
        
        private bool _showEnterGameHolder;
        private bool _startGame;
        private bool _hasShowBonus;
        /// <summary>
        /// Re-entry guard for AfterClickContinueBtn while a dismiss, bonus view or ad check is
        /// still in progress.
        /// </summary>
        private bool _isQuiting;
        
        private BelmeRixResultBonusView gameResultView;
        /// <summary>
        /// x holds post-game coins and y post-game diamonds, filled by the bonus view's AfterQuit
        /// and read by TrackXiCustomLevelUpEvent.
        /// </summary>
        private Vector2 _afterGameCollections = Vector2.zero;


        private void Awake()
        {
            OnAwake();
            
            // The default layout has no rate-us panel, so Congratulation and Tip are anchored for
            // that case and only moved when the offer applies.
            RateUs.SetActive(false);
            SetAnchor(Congratulation.transform as RectTransform,0.459f);
            SetAnchor(Tip.transform as RectTransform,0.225f);
            
            GiftRemoteConfig config = Singleton<GiftConfigCache>.Instance.RemoteConfig;
            if (config != null)
            {
                GiftBonusConfig.LikeBonusConfig likeConfig = config.bonus_config.like_bonus;
                // The offer appears only on the single level equal to effect_requirement.level, so
                // it is not shown on later levels.
                if (likeConfig != null && likeConfig.enable && MonoSingleton<BelmeRixData>.Instance.GameLevel == likeConfig.effect_requirement.level)
                {
                    RateUs.SetActive(true);
                    // Congratulation moves up from 0.459 to 0.623 of the parent height to make
                    // room for the rate-us panel anchored at 0.306.
                    SetAnchor(Congratulation.transform as RectTransform,0.623f);
                    SetAnchor(RateUs.transform as RectTransform,0.306f);
                    SetAnchor(Tip.transform as RectTransform,0.225f);
                    _rateUsRewardValue = likeConfig.reward;
                    RateUsReward.text = likeConfig.reward.ToString();
                    
                    RateUsActionBtn.GetComponent<Button>().onClick.AddListener((() =>
                    {
                        _startRating = true;
                        Singleton<EventLogger>.Instance.LogEvent("dialog_rate_us","action","rate");
                        OpenAppStore(Application.identifier);
                        // Disabling the button stops a second store launch; the reward itself
                        // waits for OnApplicationFocus.
                        RateUsActionBtn.GetComponent<Button>().interactable = false;
                    }));
                }
            }

            // Both buttons stay disabled until the progress-bar animation in AfterShowAnim
            // completes, so the dialog cannot be left mid-intro.
            continueBtn.interactable = false;
            RateUsActionBtn.GetComponent<Button>().interactable = false;
            // A zero-duration fade makes the tip transparent at once; Start's sequence fades it
            // back in after one second.
            tip.DOFade(0, 0f);
            AfterShowAnim = () =>
            {
                CNBProgressBarAnimationUtil.ProgressAnimation(process, 0.25f, () =>
                {
                    continueBtn.interactable = true;
                    RateUsActionBtn.GetComponent<Button>().interactable = true;
                    starEffect.Play();
                    if (RateUs.activeSelf)
                    {
                        // Slides the panel 50 units right in 0.15s and back to 0 in 0.05s for a
                        // bounce; SetUpdate(true) runs the tween on unscaled time.
                        DOTween.Sequence().Append(RateUs.transform.DOLocalMoveX(50,0.15f)).Append(RateUs.transform.DOLocalMoveX(0,0.05f)).SetEase(Ease.OutCirc).SetUpdate(true);
                    }
                });
            };
        }

        public static void OpenAppStore(string appID)
        {
            Application.OpenURL("market://details?id=" + appID);
        }
        
        private void OnApplicationFocus(bool hasFocus)
        {
            // Fires when the player returns from the store after tapping rate; the 0.5s delay lets
            // the app settle before the coin animation plays.
            if (_startRating && hasFocus && !_hasRateUs)
            {
                _hasRateUs = true;
                Invoke("CollectRateUsReward",0.5f);
            }
        }

        private void CollectRateUsReward()
        {
            // Coins burst from coinContainer toward the coin icon; after they land and a further
            // 0.5s, the panel slides off-screen to x=1080 and the reward is added to Coin.
            CNBCoinAnimationUtil.BlastParticleEffect(coinContainer, MonoSingleton<CNBUserPackage>.Instance.GetIcon(CNBUserPackage.PackageType.Coin).transform, () =>
            {
                StartCoroutine(CNBCoroutineUtil.DelayAction(0.5f, () =>
                {
                    MonoSingleton<CNBUserPackage>.Instance.CoinScaleAnimation();
                    DOTween.Sequence().Append(RateUs.transform.DOLocalMoveX(-50,0.15f)).Append(RateUs.transform.DOLocalMoveX(1080,0.05f)).SetEase(Ease.OutCirc).SetUpdate(true).OnComplete(() =>
                    {
                        RateUs.SetActive(false);
                    });
                    MonoSingleton<CNBUserPackage>.Instance.CoinScaleAnimation();
                    Singleton<CNBDataMananger>.Instance.Coin += _rateUsRewardValue;
                }));
            }, AnimationType.coin);
        }
        
        /// <summary>
        /// Setting anchorMin and anchorMax to the same point pins the element horizontally centred
        /// at the given fraction of the parent height, e.g. 0.225 sits 22.5% up.
        /// </summary>
        private void SetAnchor(RectTransform congratulationRectTransform,float value)
        {
            congratulationRectTransform.anchorMax = new Vector2(0.5f,value);
            congratulationRectTransform.anchorMin = new Vector2(0.5f,value);
        }

        // Use this for initialization
        private void Start()
        {
            OnStart();
            //level trace code
            Singleton<EventLogger>.Instance.LogEvent("dialog_level_up","action","show");
            
            // The detector sends finger-down messages to this object, which reach OnFingerDown.
            this.gameObject.AddComponent<FingerDownDetector>().MessageTarget = gameObject;
            continueBtn.onClick.AddListener((() =>
            {
                AfterClickContinueBtn();
            }));

            // GameLevel is treated as the next level here, so GameLevel 8 shows "7" to "8" and
            // "Level 7 Cleared!".
            curLevel.text = (MonoSingleton<BelmeRixData>.Instance.GameLevel - 1).ToString();
            nextLevel.text = (MonoSingleton<BelmeRixData>.Instance.GameLevel).ToString();
            des.text = string.Format("Level {0} Cleared!", MonoSingleton<BelmeRixData>.Instance.GameLevel - 1);
            
            // Each loop pauses 1.5s, then wobbles the tip between -6 and 6 degrees and back to 0
            // over 0.74s; SetLoops(-1) repeats it forever, so OnDestroy must kill it.
            tipAnimation = DOTween.Sequence()
                .AppendInterval(1.5f)
                .Append(tip.transform.DORotate(Vector3.forward * -6, 0.1f))
                .Append(tip.transform.DORotate(Vector3.forward * 6, 0.18f))
                .Append(tip.transform.DORotate(Vector3.forward * -6, 0.18f))
                .Append(tip.transform.DORotate(Vector3.forward * 6, 0.18f))
                .Append(tip.transform.DORotate(Vector3.zero, 0.1f))
                .SetLoops(-1).SetEase(Ease.Linear);
            
            
            DOTween.Sequence().AppendInterval(1).Append(tip.DOFade(1, 0.25f)).AppendCallback(() =>
            {
                // ContinueGame dereferences BottomObj and TopObj, so it relies on this callback
                // having run about 1.25s after Start.
                this.BottomObj = WindowManager.ShowView("HomeView/CNBMainBottomContainer", WindowManager.NormalWindowDistance);
                this.TopObj = WindowManager.ShowView("HomeView/TopContainer", WindowManager.NormalWindowDistance);
            });
        }

        private void Update()
        {
            // Hides Congratulation every frame the store view is open and restores it once the
            // store is gone.
            Congratulation.SetActive(!WindowManager.GetView("StoreView/CNBStoreView"));
        }

        private void AfterClickContinueBtn()
        {
            if (_isQuiting)
            {
                return;
            }
            
            Singleton<EventLogger>.Instance.LogEvent("dialog_level_up","action","continue");
            
            if (_startRating && !_hasLogRateUsCancel)
            {
                _hasLogRateUsCancel = true;
                Singleton<EventLogger>.Instance.LogEvent("dialog_rate_us","action","cancel");
            }
            // The first tap hands off to the result-bonus view when the controller allows one; a
            // tap while that view is open closes it; every other tap falls through to the ad check
            // at the end.
            if (WindowManager.GetView("BelmeRixResultBonusView") == null && !_hasShowBonus)
            {
                if (BelmeRixController.Instance.CanShowGameResultBonus())
                {
                    tip.gameObject.SetActive(false);
                    _isQuiting = true;
                    _hasShowBonus = true;
                    // The bonus view opens only after this window's container has closed, through
                    // the AfterDismissAnim hook.
                    AfterDismissAnim = () =>
                    {
                        GameObject go = WindowManager.ShowView("BelmeRixResultBonusView", WindowManager.NormalWindowDistance);
                        gameResultView = go.GetComponent<BelmeRixResultBonusView>();
                        gameResultView.SetBonusFrom(BelmeRixResultBonusView.BonusFromType.LevelUp);
                        gameResultView.AfterEnter = () =>
                        {
                            tip.gameObject.SetActive(true);
                            _isQuiting = false;
                        };
                        // A collected bonus leaves continuing to later taps; without a collection,
                        // the ad check and ContinueGame run straight away.
                        gameResultView.AfterQuit = (hasCollect, collections) =>
                        {
                            _afterGameCollections = collections;
                            if (!hasCollect)
                                Singleton<CNBADShowManager>.Instance.CheckUpgradeAd(() =>
                                {
                                    _isQuiting = false;
                                    ContinueGame();
                                });
                        };
                        _isQuiting = false;
                    };
                    // The rate-us panel, if showing, slides off before the container closes, so
                    // the two animations play in sequence.
                    if (RateUs.activeSelf)
                    {
                        DOTween.Sequence().Append(RateUs.transform.DOLocalMoveX(-50,0.15f)).Append(RateUs.transform.DOLocalMoveX(1080,0.05f)).SetEase(Ease.OutCirc).SetUpdate(true).OnComplete(() =>
                        {
                            CloseContainer(true);
                        });
                    }
                    else
                    {
                        CloseContainer(true);
                    }
                    return;
                }
            }else if (_hasShowBonus && WindowManager.GetView("BelmeRixResultBonusView") != null)
            {
                _isQuiting = true;
                TrackXiCustomLevelUpEvent();
                // Closing the bonus view triggers its AfterQuit handler set above.
                gameResultView.Close();
                return;
            }

            _isQuiting = true;
            Singleton<CNBADShowManager>.Instance.CheckUpgradeAd(() =>
            {
                _isQuiting = false;
                ContinueGame();
            });
        }

        private void TrackXiCustomLevelUpEvent()
        {
            // Coins and diamonds earned in the run come from the controller; the post-game values
            // are truncated, e.g. (12.7, 3) gives "12" and "3". Progress is fixed at 100 because
            // the level was cleared.
            int curCoin = BelmeRixController.Instance.CurCoin;
            int curDiamond = BelmeRixController.Instance.CurDiamond;
            CNBEventLgger.CNBGainCollectionModel model = new CNBEventLgger.CNBGainCollectionModel()
            {
                in_game_coins = curCoin.ToString(),
                in_game_diamonds = curDiamond.ToString(),
                after_game_coins = ((int)_afterGameCollections.x).ToString(),
                after_game_diamonds = ((int)_afterGameCollections.y).ToString(),
                progress = 100.ToString()
            };
            Singleton<CNBEventLgger.CNBXiCustionTrackHelper>.Instance.TrackEndLevel(CNBEventLgger.BelmeRixType.normal,model);
        }

        private void ContinueGame()
        {
            this.BottomObj.GetComponent<CNBInOutAnim>().Dismiss();
            this.TopObj.GetComponent<CNBMainTopContainer>().Dismiss();
            // The containers close 0.5s after their Dismiss calls, giving the dismiss animations
            // time to play.
            StartCoroutine((DelayInvokeUtils.DelayToInvokeDo(() =>
            {
                WindowManager.CloseView("HomeView/CNBMainBottomContainer");
                WindowManager.CloseView("HomeView/TopContainer");
            }, 0.5f)));
            Hashtable hashtable = new Hashtable() ;
            hashtable.Add("isShow",false);
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, hashtable);
            
            tip.gameObject.SetActive(false);
            
            // _startGame only becomes true once the mask has hidden, so taps before then do not
            // resume play; the enter-game prompt appears 5s later.
            AfterMaskHideAnim = () =>
            {
                _startGame = true;
                NotificationCenter.DefaultCenter.PostNotification(this,BelmeRixNotificationConst.OnCompleteLevel);
                Invoke("ShowEnterGameHolder",5f);
            };
            HideMask();
        }

        private void OnDestroy()
        {
            tipAnimation.Kill();
        }

        private void ShowEnterGameHolder()
        {
            _showEnterGameHolder = true;
            _enterGameHolder.StartAinm();
            // Slides the prompt to x=50 and back to 0 over 0.2s in unscaled time.
            DOTween.Sequence().Append(_enterGameHolder.gameObject.transform.DOLocalMoveX(50, 0.15f))
                .Append(_enterGameHolder.transform.DOLocalMoveX(0, 0.05f)).SetEase(Ease.OutCirc)
                .SetUpdate(true);
        }

        private void RealGame()
        {
            // Closes this window before telling the controller to resume play after the level-up.
            Close();
            BelmeRixController.Instance.GameContinueAfterLevelUpGrade();
        }

        public void OnFingerDown(FingerDownEvent downEvent)
        {
            // With the prompt showing, the tap first slides it off to x=1080 and hides it; the
            // same tap is then replayed to move the gun carriage and fire once the slide ends.
            if (_showEnterGameHolder)
            {
                DOTween.Sequence().Append(_enterGameHolder.gameObject.transform.DOLocalMoveX(-50,0.15f)).Append(_enterGameHolder.transform.DOLocalMoveX(1080,0.05f)).SetEase(Ease.OutCirc).SetUpdate(true).OnComplete(() =>
                {
                    _enterGameHolder.gameObject.SetActive(false);
                    if (BelmeRixController.Instance.CurGameStatus == BelmeRixStatus.UpGrade)
                    {
                        if (_startGame)
                        {
                            Vector2 position = downEvent.Finger.Position;
                            CNBGunCarriage.Instance.MoveGunCarriage(position.x,true);
                            RealGame();
                            CNBBulletLauncher.Instance.OnFingerDown(downEvent);
                        }
                    }
                });
                return;
            }
            
            // Without the prompt, the tap is handled at once: the carriage jumps to the touch x,
            // play resumes, and the launcher gets the same event so the touch also fires.
            if (BelmeRixController.Instance.CurGameStatus == BelmeRixStatus.UpGrade)
            {
                if (_startGame)
                {
                    Vector2 position = downEvent.Finger.Position;
                    CNBGunCarriage.Instance.MoveGunCarriage(position.x,true);
                    RealGame();
                    CNBBulletLauncher.Instance.OnFingerDown(downEvent);
                }
            }
        }
    }
}
