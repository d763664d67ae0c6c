/*
 * Shows the end-of-round coin reward window and lets the player multiply it once, either by paying
 * diamonds or by watching a rewarded video. SetBonusFrom must run before Start, because Start
 * computes the displayed amounts from the chosen bonus source and the click handlers log under the
 * event id it sets. Every successful claim goes through AfterClickGetCoins, which plays a coin
 * effect, closes the window and credits the coins in the dismiss callback. OnDestroy then reports
 * through AfterQuit whether coins were collected and how many.
 */
using System;
using System.Collections.Generic;
using CNBData;
using BelmeRix;
using CNBRoot;
using ZalleZa;
using CNBWindow;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class BelmeRixResultBonusView: CNBWindowBase
    {
        /// <summary>
        /// Chooses which reward multiple table the window uses and which event and video placement
        /// names it uses.
        /// </summary>
        public enum BonusFromType
        {
            GameOver,
            LevelUp
        }

        private Dictionary<string, GameObject> _allObjects;
        [Header("CoinAnim")]
        [SerializeField]
        private GameObject videoIcon;
        [SerializeField]
        private Transform coinTarget;
        [SerializeField]
        private new Transform videoBtnContainer;
        
        [SerializeField] 
        private Text diamondNum;
        [SerializeField]
        private Text diamondDes;

        [SerializeField]
        private Text multiple;
        [SerializeField]
        private Text multipleCoins;
        [SerializeField]
        private Button backBtn;
        [HideInInspector]
        public Action<bool, Vector2> AfterQuit;
        [HideInInspector]
        public Action AfterEnter;
        /// <summary>
        /// Defaults to GameOver if SetBonusFrom is never called, but _eventLoggerId and
        /// _DoubleBonusVideoPlace then stay null.
        /// </summary>
        private BonusFromType _bonusFrom;
        private string _eventLoggerId;
        private string _DoubleBonusVideoPlace;
        /// <summary>
        /// Guards the two claim buttons so only one claim can be in flight at a time. It is reset
        /// only when a video grants no reward or when no video can be shown.
        /// </summary>
        private bool _hasClickBtn;
        /// <summary>
        /// Counts taps on the coin label toward enabling the debug event log.
        /// </summary>
        private int _debugTriggerTimes;
        
        /// <summary>
        /// x is the integer multiple shown to the player, and y is the multiple the diamond path
        /// actually applies to CurCoin.
        /// </summary>
        private Vector2 _showBonusMultiple;
        private int _showOriginCoinNum;
        private int _showMultipleCoinNum;
        
        /// <summary>
        /// Makes sure AfterQuit fires at most once.
        /// </summary>
        private bool _hasQuit;
        
        private Vector2 coinSize = new Vector2(65, 69);
        
        /// <summary>
        /// collectCoinNum and hasCollect are set only inside the dismiss callback of
        /// AfterClickGetCoins, and they are what OnDestroy reports. Closing with the back button
        /// leaves them at zero and false.
        /// </summary>
        private int collectCoinNum;
        private bool hasCollect;

        public void SetBonusFrom(BonusFromType type)
        {
            _bonusFrom = type;
            switch (type)
            {
                case BonusFromType.GameOver:
                    _eventLoggerId = "dialog_after_death";
                    _DoubleBonusVideoPlace = "ResultDoubleCoins";
                    break;
                case BonusFromType.LevelUp:
                    _eventLoggerId = "dialog_level_up";
                    _DoubleBonusVideoPlace = "LevelUpDoubleCoins";
                    break;
            }
        }
        
        private void Awake()
        {
            OnAwake();
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            // AfterEnter is read when the show animation ends, not here, so callers may assign it
            // after Awake.
            AfterShowAnim = () =>
            {
                if (AfterEnter != null)
                {
                    AfterEnter();
                }
            };
        }
        
        private void Start()
        {
            OnStart();
            _hasClickBtn = false;
            int bonusDiamondNum = Singleton<CNBDataMananger>.Instance.bonusDiamondCost;
            diamondNum.text = bonusDiamondNum.ToString();
            // Must run before the label and button setup below, which reads _showOriginCoinNum,
            // _showMultipleCoinNum and _showBonusMultiple.
            AdjustMultipleShow();
            // When the balance is short at open, the diamond button is greyed out, made
            // non-interactable and given no listener.
            if (Singleton<CNBDataMananger>.Instance.Diamond < bonusDiamondNum)
            {
                diamondNum.GetComponent<Outline>().effectColor = ColorUtil.HexToColor("#6b6b6bFF");
                diamondDes.GetComponent<Outline>().effectColor = ColorUtil.HexToColor("#6b6b6bFF");
                _allObjects["diamondBtn"].GetComponent<Image>().sprite = CNBSpriteLoadHelper.LoadSprite("MainView", "update_btn_not_enough");
                _allObjects["diamondBtn"].GetComponent<Button>().interactable = false;
            }
            else
            {
                _allObjects["diamondBtn"].GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (!_hasClickBtn)
                    {
                        _hasClickBtn = true;
                        Singleton<EventLogger>.Instance.LogEvent(_eventLoggerId, "action", "diamond_double");
                        // The balance is checked again at click time. If it has dropped below the
                        // cost, _hasClickBtn stays true and both claim buttons stop responding.
                        // Example: CurCoin 100 with y of 2.5 grants (int)250, and any fraction is
                        // truncated.
                        if (Singleton<CNBDataMananger>.Instance.Diamond >= bonusDiamondNum)
                        {
                            Singleton<CNBDataMananger>.Instance.Diamond -= bonusDiamondNum;
                            AfterClickGetCoins((int)(MonoSingleton<BelmeRixController>.Instance.CurCoin * _showBonusMultiple.y));
                        }
                    }
                });
            }
            _allObjects["DoubleBtn"].GetComponent<Button>().onClick.AddListener(() =>
            {
                if (!_hasClickBtn)
                {
                    _hasClickBtn = true;
                    Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "action", "action");
                    Singleton<EventLogger>.Instance.LogEvent(_eventLoggerId, "action", "video_double");
                    // With no video ready, BonusNoAdsSwitcher decides the outcome. When it is off,
                    // the multiplied coins are granted without a video; when it is on, the
                    // no-video popup appears and the buttons are re-armed.
                    if (Singleton<CNBADShowManager>.Instance.IsVideoReady())
                    {
                        Singleton<CNBADShowManager>.Instance.ShowVideo(_DoubleBonusVideoPlace,(reward, hasShowVideo) =>
                        {
                            if (hasShowVideo)
                            {
                                Singleton<EventLogger>.Instance.LogEvent(_eventLoggerId, "action", "video_double_showed");
                            }
                            // A video that returns no reward re-arms both buttons so the player
                            // can retry.
                            if (reward)
                            {
                                AfterClickGetCoins(_showMultipleCoinNum);
                            }
                            else
                            {
                                _hasClickBtn = false;
                            }
                        });
                    }
                    else
                    {
                        if (!Singleton<CNBGlobalFunctionSwitchManager>.Instance.BonusNoAdsSwitcher)
                        {
                            AfterClickGetCoins(_showMultipleCoinNum);
                        }
                        else
                        {
                            var view = Singleton<CNBTopWindow>.Instance.ShowView("CNBInternetLoadingView");
                            view.GetComponent<CNBInternetLoadingView>().OnNoVideo();
                            _hasClickBtn = false;
                        }
                    }
                }
            });
            _allObjects["coins"].GetComponent<Text>().text = "+ " + Singleton<CNBDataMananger>.Instance.NumberFormat(_showOriginCoinNum);
            // Once the debug log is enabled, each tap opens the debug view. Before that, the
            // counter is incremented before the check, so the eleventh tap enables it.
            CustomEventListener.Get(_allObjects["coins"]).onClick = go =>
            {
                if (GiftUnityAdsHelper.DebugEventLogManager.isDebugLogEnabled())
                {
                    GiftUnityAdsHelper.DebugEventLogController.ShowDebugView();
                }
                else
                {
                    _debugTriggerTimes++;
                    if (_debugTriggerTimes > 10)
                    {
                        GiftUnityAdsHelper.DebugEventLogManager.EnableDebugLog();
                    }
                }
            };
            // The flash effect is parented to the video button container, with centred anchors and
            // a fixed size of 620 by 160.
            var light = Instantiate(AssetUtils.GetView("Animation/BtnFlashAnimation"),videoBtnContainer).GetComponent<RectTransform>();
            light.anchorMin = new Vector2(0.5f,0.5f);
            light.anchorMax = new Vector2(0.5f, 0.5f);
            light.sizeDelta = new Vector2(620,160);
            // Shows the integer display multiple from AdjustMultipleShow, not the y value used by
            // the diamond path.
            multiple.text = "x" + _showBonusMultiple.x;
            multipleCoins.text = Singleton<CNBDataMananger>.Instance.NumberFormat(_showMultipleCoinNum);
            videoIcon.SetActive(Singleton<CNBGlobalFunctionSwitchManager>.Instance.ShowVideoIconSwitcher);
            backBtn.onClick.AddListener(Close);
        }

        /// <summary>
        /// Builds the displayed reward. The settings supply a multiple pair, and its x turns
        /// CurCoin into the displayed base amount and into an integer display multiple; the video
        /// reward is the product of the two. Example: a displayed base of 120 with a display
        /// multiple of 3 gives _showMultipleCoinNum of 360.
        /// </summary>
        private void AdjustMultipleShow()
        {
            var showBonusMultiple = BelmeRix.BelmeRixDataSetting.GetGameResultRewardMultipleByPercent(_bonusFrom == BonusFromType.LevelUp);
            _showOriginCoinNum = Singleton<CNBMultipleShowManager>.Instance.AdjustMultipleRewardShow(MonoSingleton<BelmeRixController>.Instance.CurCoin, showBonusMultiple.x);
            var showMultiple = Singleton<CNBMultipleShowManager>.Instance.GetMultipleShow(showBonusMultiple.x);
            _showMultipleCoinNum = _showOriginCoinNum * showMultiple;
            _showBonusMultiple = new Vector2(showMultiple, showBonusMultiple.y);
        }
        /// <summary>
        /// Coins are credited in the AfterDismissAnim callback that is set just before Close, not
        /// at click time. The sequence is a particle burst toward the package coin icon, a
        /// half-second delay, a scale animation on the icon, and then Close.
        /// </summary>
        private void AfterClickGetCoins(int coin)
        {
            CNBCoinAnimationUtil.BlastParticleEffect(coinTarget,MonoSingleton<CNBUserPackage>.Instance.GetIcon(CNBWindow.CNBUserPackage.PackageType.Coin).transform,() =>
            {
                StartCoroutine(CNBCoroutineUtil.DelayAction(0.5f, () =>
                {
                    MonoSingleton<CNBUserPackage>.Instance.CoinScaleAnimation();
                    AfterDismissAnim = () =>
                    {
                        Singleton<CNBDataMananger>.Instance.Coin += coin;
                        collectCoinNum = coin;
                        hasCollect = true;
                        Singleton<EventLogger>.Instance.OnGameBonus(coin,3,0);
                    };
                    Close();
                }));
            }, AnimationType.coin);
        }

        /// <summary>
        /// Reports the outcome through AfterQuit, with the collected amount in x and y fixed at 0.
        /// hasCollect is false when the window closed without a claim.
        /// </summary>
        private void OnDestroy()
        {
            if (AfterQuit != null && !_hasQuit)
            {
                _hasQuit = true;
                AfterQuit(hasCollect, new Vector2(collectCoinNum,0));
            }
        }
    }
}
