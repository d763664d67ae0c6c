/*
 * Offers a revive after a failed run, while a five-second countdown drains a progress bar and ends
 * the game if the player does nothing. The player can revive with a rewarded video, with diamonds,
 * or through VIP revivals, and SetViewUI or ShowVipWindow pick which button set is shown.
 * CountDown pauses the timer while an ad, the diamond store or the VIP view is on top. HasOpenView
 * makes the back button, the timeout and the VIP back handler end the game only once. Every exit
 * posts a hide notification that undoes the show posted in Start.
 */
using System.Collections;
using ValtaNo;
using CNBData;
using BelmeRix;
using CNBRoot;
using ZalleZa;
using CNBWindow;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBContinueView : CNBWindowBase
    {
        [SerializeField] private Button videoBtn;
        [SerializeField] private Button diamondBtn;
        [SerializeField] private Button backBtn;
        [SerializeField] private Button vipContinueBtn;
        [SerializeField] private Image process;
        [SerializeField] private Image cannonIcon;
        [SerializeField] private Text diamondNum;
        [SerializeField] private Text vipBtnDesText;
        [SerializeField] private GameObject videoIcon;
        [SerializeField] private GameObject normalUI;
        [SerializeField] private GameObject vipUI;
        
        /// <summary>
        /// Set by the first game-over path; later paths see it and skip, so GameOver is not called
        /// twice.
        /// </summary>
        private bool HasOpenView;
        /// <summary>
        /// While false, Update neither drains the bar nor times out.
        /// </summary>
        private bool CountDown = true;
        private float time;
        private float secondTime;
        private int countDownTime = 5;
        /// <summary>
        /// Blocks repeated video taps; it is reset only when no video was available, so the player
        /// can try again.
        /// </summary>
        private bool hasClickVideo;
        private string _ContinueVideoShowPlace = "Relive";

        private void Awake()
        {
            OnAwake();
        }

        public void SetViewUI(int revivalTimes)
        {
            // Zero revival times shows the normal video/diamond buttons; any other value switches
            // to the VIP button.
            if (revivalTimes == 0)
            {
                normalUI.SetActive(true);
                vipUI.SetActive(false);
            }

            else
            {
                normalUI.SetActive(false);
                vipUI.SetActive(true);

                // Each press uses one daily VIP revival, then closes the view and resumes the
                // game.
                vipContinueBtn.onClick.AddListener(() =>
                {
                    MonoSingleton<CNBSubscribeVIPManager>.Instance.vipDailyRevivalTimes--;
                    Close();
                    MonoSingleton<BelmeRixController>.Instance.GameContinue();
                    DisableDiamondView();
                });

                // The count shown comes from the VIP manager, not from revivalTimes, e.g. 2 shows
                // "2 CHANCE LEFT".
                vipBtnDesText.text = MonoSingleton<CNBSubscribeVIPManager>.Instance.vipDailyRevivalTimes + " CHANCE LEFT";
            }
        }
        
        private void Start()
        {
            OnStart();
            Hashtable hashtable = new Hashtable() ;
            hashtable.Add("isShow",true);
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, hashtable);
            //relive tracking
            Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life","action","show");
            // The cost is read once here, and the diamond handler later compares against this
            // captured value.
            int continueDiamondNum = Singleton<CNBDataMananger>.Instance.continueDiamondCost;
            diamondNum.text = continueDiamondNum.ToString();
            backBtn.onClick.AddListener((() =>
            {
                if (!HasOpenView)
                {
                    //relive tracking
                    Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life","action","cancel");
                    HasOpenView = true;
                    BelmeRixController.Instance.GameOver(false);
                    DisableDiamondView();
                    Close();
                }
            }));
            videoBtn.onClick.AddListener((() =>
            {
                if (hasClickVideo)
                {
                    return;
                }

                hasClickVideo = true;
                //relive tracking
                Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life","action","video_revive");
                Singleton<EventLogger>.Instance.LogEvent("video_revive","level",BelmeRixData.Instance.GameLevel.ToString());
                Singleton<EventLogger>.Instance.LogEvent("video_revive","progress",((int)(BelmeRixController.Instance.CurUpGradeProcess * 100)).ToString());
                // When a video is ready, the countdown is paused for the ad, and its callback
                // resumes the countdown and then either revives or ends the game based on the
                // reward flag.
                if (Singleton<CNBADShowManager>.Instance.IsVideoReady())
                {
                    CountDown = false;
                    Singleton<CNBADShowManager>.Instance.ShowVideo(_ContinueVideoShowPlace, (reward,hasShowVideo) =>
                    {
                        CountDown = true;
                        if (hasShowVideo)
                        {
                            Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life","action","video_double_showed");
                        }
                        //level
                        Singleton<CNBEventLgger.CNBXiCustionTrackHelper>.Instance.TrackUseItem(CNBEventLgger.BelmeRixType.normal,new CNBEventLgger.CNBPropItemModel()
                        {
                            item_type = CNBEventLgger.CNBPropItemType.revive,
                            item_name = "video_revive",
                            progress = ((int)(BelmeRixController.Instance.CurUpGradeProcess * 100)).ToString()
                        });
                        if (reward)
                        {
                            BelmeRixController.Instance.GameContinue();
                            DisableDiamondView();
                        }
                        else
                        {
                            BelmeRixController.Instance.GameOver(false);
                            DisableDiamondView();
                        }
                        Close();
                    });
                }
                else
                {
                    // With no video ready, a false switcher revives for free; otherwise a no-video
                    // notice is shown while the countdown keeps running.
                    if (!CNBGlobalFunctionSwitchManager.Instance.ReliveNoAdsSwitcher)
                    {
                        Close();
                        BelmeRixController.Instance.GameContinue();
                        DisableDiamondView();
                    }
                    else
                    {
                        GameObject internetLoadingGo = CNBTopWindow.Instance.ShowView("CNBInternetLoadingView");
                        CNBInternetLoadingView internetLoadingView =
                            internetLoadingGo.GetComponent<CNBInternetLoadingView>();
                        internetLoadingView.OnNoVideo();
                        hasClickVideo = false;
                    }
                }
            }));
            diamondBtn.onClick.AddListener((() =>
            {
                //relive tracking
                Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life","action","diamond_double");
                // With enough diamonds, the cost is deducted and the game continues. With too few,
                // the countdown pauses and the diamond store opens behind a transition mask, and
                // leaving the store resumes the countdown.
                if(Singleton<CNBDataMananger>.Instance.Diamond  >= continueDiamondNum)
                {
                    //level
                    Singleton<CNBEventLgger.CNBXiCustionTrackHelper>.Instance.TrackUseItem(CNBEventLgger.BelmeRixType.normal,new CNBEventLgger.CNBPropItemModel(){
                        item_type = CNBEventLgger.CNBPropItemType.revive,
                        item_name = "diamond_revive",
                        progress = ((int)(BelmeRixController.Instance.CurUpGradeProcess * 100)).ToString()
                    });
                    Singleton<CNBDataMananger>.Instance.Diamond -= continueDiamondNum;
                    Close();
                    BelmeRixController.Instance.GameContinue();
                    DisableDiamondView();
                }
                else
                {
                    CountDown = false;
                    CNBTransitionMask.Instance.PlayOnce(() =>
                    {
                        GameObject diamondStoreGo = CNBTopWindow.Instance.ShowView("StoreView/CNBDiamondStoreView");
                        CNBDiamondStoreView diamondStoreView = diamondStoreGo.GetComponent<CNBDiamondStoreView>();
                        diamondStoreView.OnClickBackBtn = () =>
                        {
                            CountDown = true;
                        };
                    },null);
                }
            }));

            RefreshVideoIconUI(CNBGlobalFunctionSwitchManager.Instance.ShowVideoIconSwitcher);
            
            // Parents the flash animation under the video button so it plays on the button.
            GameObject flag = Instantiate(AssetUtils.GetView("Animation/BtnFlashAnimation"),videoBtn.transform);
            
            // The sprite name appends the current skin ID to a fixed prefix, e.g. skin 3 loads
            // "cnb_cannon_icon_3".
            cannonIcon.sprite = CNBSpriteLoadHelper.LoadSprite("StoreView",
                "cnb_cannon_icon_" + Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID);
        }

        private void Update()
        {
            // Time uses unscaled delta, so the countdown runs even while the game is paused; at
            // time 2 the fill is 1 - 2/5 = 0.6.
            if (CountDown && time <= countDownTime)
            {
                time += Time.unscaledDeltaTime;
                process.fillAmount = 1 - time / countDownTime;
            }else if (CountDown && time > countDownTime)
            {
                // Once more than five seconds have passed, the timeout acts as a cancel: it logs
                // the cancel, ends the game and closes the view, once.
                if (HasOpenView == false)
                {
                    CountDown = false;
                    HasOpenView = true;
                    //relive tracking
                    Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life","action","cancel");
                    BelmeRixController.Instance.GameOver(false);
                    DisableDiamondView();
                    Close();
                }
            }
        }

        public void ShowVipWindow()
        {
            normalUI.SetActive(false);
            vipUI.SetActive(true);
            vipBtnDesText.text = "REVIVE AGAIN?";
            
            // Removing existing listeners first stops a handler added by SetViewUI from also
            // firing on the same button.
            vipContinueBtn.onClick.RemoveAllListeners();
            vipContinueBtn.onClick.AddListener(() =>
            {
                // The countdown is paused while the subscription view is open.
                CountDown = false;
                var vipView = CNBTopWindow.Instance.ShowView("VIP/CNBSubscribeVIPView");
                var vipCompo = vipView.GetComponent<CNBSubscribeVIPView>();
                vipCompo.SetRevivesTextColor();
                vipCompo.RefreshThreeBtnUI();
                // Backing out of the subscription view ends the game, unless another path has
                // already done so.
                vipCompo.OnClickBack = () =>
                {
                    if (HasOpenView == false)
                    {
                        //relive tracking
                        Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life","action","cancel");
                        HasOpenView = true;
                        BelmeRixController.Instance.GameOver();
                        DisableDiamondView();
                        Close();
                    }
                }; 
                // A successful subscription spends one daily revival and resumes the game, the
                // same as the VIP button in SetViewUI.
                vipCompo.AfterGetVIP = () =>
                {
                    MonoSingleton<CNBSubscribeVIPManager>.Instance.vipDailyRevivalTimes--;
                    Close();
                    MonoSingleton<BelmeRixController>.Instance.GameContinue();
                    DisableDiamondView();
                };
            });
            
        }
        
        private void DisableDiamondView()
        {
            // Posts isShow=false, undoing the isShow=true notification sent in Start.
            Hashtable hashtable = new Hashtable() ;
            hashtable.Add("isShow",false);
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, hashtable);
        }
        
        private void RefreshVideoIconUI(bool showVideo)
        {
            videoIcon.SetActive(showVideo);
        }
    }
}
