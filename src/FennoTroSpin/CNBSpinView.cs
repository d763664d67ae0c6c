/*
 * Runs the spin-wheel screen: it finds its child objects by name, wires the close, video-spin and
 * diamond-spin buttons, and keeps the cost, video-spin count and countdown labels in step with
 * CNBSpinDataManager and CNBDataMananger events. A diamond or video click starts the wheel through
 * CNBSpinContentHolder, locks both buttons and sets OnSpinStop as the holder's stop callback. When
 * the wheel stops, the buttons unlock and GetReward logs and applies the prize, then opens a
 * confirm view. Closing that view plays the reward animation from the winning slot. Event handlers
 * subscribed in Start are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using CNBData;
using CNBWindow;
using CNBRoot;
using FennoTro;
using BelmeRix;
using CNBEventLgger;

namespace FennoTroSpin
{
    public class CNBSpinView : MonoBehaviour
    {
        /// <summary>
        /// Placement name passed to the ad manager when a free spin is paid for with a rewarded
        /// video.
        /// </summary>
        public const string FreeSpinVideoShowPlace = "FreeVideoSpin";

        /// <summary>
        /// Running total of time-limited rewards granted per type while this view exists; for
        /// example, two double-coins wins with a Count of 30 each leave 60 under Coins.
        /// </summary>
        private readonly Dictionary<CNBTimeLimitAdditionFunctionManager.DoubleFunctionType, float> _additionFunctionRewardContainer = new Dictionary<CNBTimeLimitAdditionFunctionManager.DoubleFunctionType, float>();

        /// <summary>
        /// Children are looked up by name in Awake; every key used below must exist in the prefab,
        /// or the lookup throws.
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;
        private Text _nextFreeSpinDesc, _videoTimes;
        private CNBSpinContentHolder _cnbSpinContentHolder;
        private CNBSpinRewardAnimation CNBSpinRewardAnimation;
        private GameObject _videoContainer, _diamondSpinBtn;
        private GameObject videoIcon;
        private Transform videoSpin;
        private RectTransform freeText, diamondIcon;

        /// <summary>
        /// Recomputed on each diamond change.
        /// </summary>
        private bool HasEnoughDiamond;
        /// <summary>
        /// True from a video click until the ad gives no reward, no video can be shown, no spin
        /// starts, or the spin stops; it blocks repeat taps while an ad is on screen.
        /// </summary>
        private bool hasClickVideo = false;

        /// <summary>
        /// Only caches references here; handlers and data hookups wait for Start.
        /// </summary>
        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            videoSpin = _allObjects["VideoSpin"].transform;
            _nextFreeSpinDesc = _allObjects["NextFreeSpinDesc"].GetComponent<Text>();
            _videoTimes = _allObjects["VideoTimes"].GetComponent<Text>();
            _cnbSpinContentHolder = _allObjects["SpinContent"].GetComponent<CNBSpinContentHolder>();
            _videoContainer = _allObjects["VideoContainer"];
            _diamondSpinBtn = _allObjects["DiamondSpin"];
            videoIcon = _allObjects["VideoIcon"];
            diamondIcon = _allObjects["DiamondIcon"].GetComponent<RectTransform>();
            freeText = _allObjects["freeText"].GetComponent<RectTransform>();
            CNBSpinRewardAnimation = _allObjects["RewardAnimationContainer"].GetComponent<CNBSpinRewardAnimation>();
        }

        private void Start()
        {
            CustomEventListener.Get(_allObjects["Close"]).onClick = OnCloseBtnClick;
            CustomEventListener.Get(_allObjects["VideoSpin"]).onClick = OnVideoSpinClick;
            CustomEventListener.Get(_diamondSpinBtn).onClick = OnDiamondSpinClick;
            // Status widgets for double functions that are already active are built before any
            // reward can fly to them.
            CNBSpinRewardAnimation.InitHasStatu();

            _allObjects["DiamondCost"].GetComponent<Text>().text = CNBSpinDataManager.Instance.DiamondSpinCost.ToString();
            // Labels and layout are filled from current data before subscribing, so they are
            // correct before any change event arrives.
            OnDiamondChange();
            OnVideoSpinRemainTimesChange(CNBSpinDataManager.Instance.CurRemainVideoSpinTimes);
            OnVideoSpinCountDownTimeChange(CNBSpinDataManager.Instance.NextVideoSpinTime());
            RefreshVideoIconUI(CNBGlobalFunctionSwitchManager.Instance.ShowVideoIconSwitcher);
            CNBSpinDataManager.Instance.OnVideoSpinRemainTimesChange += OnVideoSpinRemainTimesChange;
            CNBSpinDataManager.Instance.OnVideoSpinCountDownTimeChange += OnVideoSpinCountDownTimeChange;
            CNBDataMananger.Instance.OnDiamondChange += OnDiamondChange;
            // Adds a flash effect as a child of the video-spin button.
            Instantiate(AssetUtils.GetView("Animation/BtnFlashAnimation"), videoSpin);
        }

        /// <summary>
        /// Posts the user-package show state with the same flag for isShow and isShowCoin;
        /// OnDestroy sends true.
        /// </summary>
        private void UpdateUserPackageState(bool show)
        {
            Hashtable infos = new Hashtable();
            infos.Add("isShow", show);
            infos.Add("isShowCoin", show);
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, infos);
        }

        /// <summary>
        /// The diamond button is made interactable on every diamond change; whether the player can
        /// pay is checked again in OnDiamondSpinClick.
        /// </summary>
        private void OnDiamondChange()
        {
            HasEnoughDiamond = CNBDataMananger.Instance.Diamond >= CNBSpinDataManager.Instance.DiamondSpinCost;
            _diamondSpinBtn.GetComponent<Button>().interactable = true;
        }

        /// <summary>
        /// Moves the diamond button between two anchor points depending on whether a video spin is
        /// available, and hides the video container when none remain. The label reads remaining
        /// over maximum, for example (2/3).
        /// </summary>
        private void OnVideoSpinRemainTimesChange(int remainTimes)
        {
            RectTransform rt = _diamondSpinBtn.transform as RectTransform;
            if (remainTimes > 0)
            {
                _videoContainer.SetActive(true);
                rt.anchorMin = new Vector2(0.523f, 0.103f);
                rt.anchorMax = new Vector2(0.523f, 0.103f);
            }
            else
            {
                rt.anchorMin = new Vector2(0.313f, 0.103f);
                rt.anchorMax = new Vector2(0.313f, 0.103f);
                _videoContainer.SetActive(false);
            }
            _videoTimes.text = "(" + remainTimes + "/" +  CNBSpinDataManager.Instance.MaxVideoSpinStorageTimes + ")";
        }

        /// <summary>
        /// A negative countdown hides the next-free-spin label; zero or more shows it, formatted by
        /// TimeUtils.
        /// </summary>
        private void OnVideoSpinCountDownTimeChange(long countDownTime)
        {
            if (countDownTime < 0)
            {
                _nextFreeSpinDesc.gameObject.SetActive(false);
            }
            else
            {
                _nextFreeSpinDesc.gameObject.SetActive(true);
                _nextFreeSpinDesc.text = "Next free spin " + TimeUtils.GetTimeFormat(countDownTime);
            }
        }

        /// <summary>
        /// Closing is ignored mid-spin. The transition closes this view in its first action, and in
        /// its second resumes the main-view queue only when the home view is open.
        /// </summary>
        private void OnCloseBtnClick(GameObject go)
        {
            if (_cnbSpinContentHolder.IsSpining())
            {
                return;
            }

            CNBTransitionMask.Instance.PlayOnce(() =>
            {
                CNBNormalWindow.Instance.CloseView("Spin/CNBSpinView");
            },() =>
            {
                if (CNBNormalWindow.Instance.CheckView("HomeView/CNBHomeView"))
                {
                    CNBMainViewWindowQueue.Instance.OpenViewInQueue();
                }
                
            });
        }

        private void OnDiamondSpinClick(GameObject go)
        {
            if (_cnbSpinContentHolder.IsSpining())
            {
                return;
            }

            // With too few diamonds, the diamond store opens behind a transition and no spin
            // starts.
            if (CNBDataMananger.Instance.Diamond < CNBSpinDataManager.Instance.DiamondSpinCost)
            {
                CNBTransitionMask.Instance.PlayOnce(() =>
                {
                    CNBTopWindow.Instance.ShowView("StoreView/CNBDiamondStoreView");
                }, null);
                return;
            }

            EventLogger.Instance.LogEvent("luckyspin", "click", "cost_luckyspin", null);

            // A -1 weight pick starts no spin, and then nothing is charged. Once the wheel turns,
            // diamonds are charged and both buttons stay locked until OnSpinStop.
            _cnbSpinContentHolder.StartSpin();
            if (!_cnbSpinContentHolder.IsSpining())
            {
                return;
            }
            CNBDataMananger.Instance.Diamond -= CNBSpinDataManager.Instance.DiamondSpinCost;
            _diamondSpinBtn.GetComponent<Button>().interactable = false;
            _allObjects["VideoSpin"].GetComponent<Button>().interactable = false;
            // Assigned on every spin, so one handler serves both diamond and video spins.
            _cnbSpinContentHolder.OnSpinStop = OnSpinStop;
        }

        /// <summary>
        /// Both buttons lock before the ad shows, and hasClickVideo blocks repeat taps. A ready ad
        /// spins the wheel only if it rewards; otherwise everything unlocks. With no ad ready, the
        /// spin runs anyway when SpinNoAdsSwitcher is off; when it is on, a no-video notice is
        /// shown and the buttons unlock.
        /// </summary>
        private void OnVideoSpinClick(GameObject go)
        {
            if (_cnbSpinContentHolder.IsSpining() || hasClickVideo) {
                return;
            }
            hasClickVideo = true;
            EventLogger.Instance.LogEvent("luckyspin", "click", "video_luckyspin", null);
            // GameDay above 1 logs the player as an old user, so day 1 counts as new.
            EventLogger.Instance.LogEvent("luckyspin", "click", CNBDataMananger.Instance.GameDay > 1 ? "old_user_luckyspin" : "new_user_luckyspin", null);

            _allObjects["VideoSpin"].GetComponent<Button>().interactable = false;
            _diamondSpinBtn.GetComponent<Button>().interactable = false;

            if (CNBADShowManager.Instance.IsVideoReady())
            {
                CNBADShowManager.Instance.ShowVideo(FreeSpinVideoShowPlace, (reward, hasShowVideo) =>
                {
                    if (reward)
                    {
                        StartSpinWithVideo();
                    }
                    else
                    {
                        hasClickVideo = false;
                        _allObjects["VideoSpin"].GetComponent<Button>().interactable = true;
                        _diamondSpinBtn.GetComponent<Button>().interactable = true;
                    }
                });
            }
            else if (!CNBGlobalFunctionSwitchManager.Instance.SpinNoAdsSwitcher)
            {
                StartSpinWithVideo();
            }
            else 
            {
                GameObject obj = CNBTopWindow.Instance.ShowView("CNBInternetLoadingView");
                obj.GetComponent<CNBInternetLoadingView>().OnNoVideo();
                _allObjects["VideoSpin"].GetComponent<Button>().interactable = true;
                _diamondSpinBtn.GetComponent<Button>().interactable = true;
                hasClickVideo = false;
            }
        }

        private void StartSpinWithVideo()
        {
            // A stored video spin is used up only when a spin actually starts, whether after a
            // rewarded video or with no ad; a -1 weight pick starts none and frees the buttons.
            _cnbSpinContentHolder.StartSpin();
            if (!_cnbSpinContentHolder.IsSpining())
            {
                hasClickVideo = false;
                _allObjects["VideoSpin"].GetComponent<Button>().interactable = true;
                _diamondSpinBtn.GetComponent<Button>().interactable = true;
                return;
            }
            CNBSpinDataManager.Instance.CurRemainVideoSpinTimes--;
            _cnbSpinContentHolder.OnSpinStop = OnSpinStop;
        }

        /// <summary>
        /// Unlocks both buttons and clears the video flag before handing the winning item to
        /// GetReward.
        /// </summary>
        private void OnSpinStop(CNBSpinContentItemModel model)
        {
            hasClickVideo = false;
            _allObjects["VideoSpin"].GetComponent<Button>().interactable = true;
            _diamondSpinBtn.GetComponent<Button>().interactable = true;
            GetReward(model);
        }

        /// <summary>
        /// Tracks skin and double-function rewards by name and adds time for the three
        /// double-function types. Diamonds reach the default branch and are credited later by the
        /// reward animation. The confirm view is created under this view's parent.
        /// </summary>
        private void GetReward(CNBSpinContentItemModel model)
        {
            EventLogger.Instance.LogEvent("reward_luckyspin", "item", model.ContentType.ToString(), null);
            CNBPropItemModel item = new CNBPropItemModel() { item_name = string.Empty, item_type = CNBPropItemType.spin_reward};
            switch (model.ContentType)
            {
                case CNBSpinDataManager.SpinContentType.random_skin_bg:
                    item.item_name = "background";
                    CNBXiCustionTrackHelper.Instance.TrackGainItem(BelmeRixType.normal, item);
                    break;
                case CNBSpinDataManager.SpinContentType.random_skin_cannon:
                    item.item_name = "cannon";
                    CNBXiCustionTrackHelper.Instance.TrackGainItem(BelmeRixType.normal, item);
                    break;
                case CNBSpinDataManager.SpinContentType.random_skin_bullet:
                    item.item_name = "bullet";
                    CNBXiCustionTrackHelper.Instance.TrackGainItem(BelmeRixType.normal, item);
                    break;
                case CNBSpinDataManager.SpinContentType.double_fire_speed:
                    item.item_name = "double_speed";
                    CNBXiCustionTrackHelper.Instance.TrackGainItem(BelmeRixType.normal, item);
                    AddAdditionFunctionReward(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed, model.Count);
                    break;
                case CNBSpinDataManager.SpinContentType.double_coins:
                    item.item_name = "double_coins";
                    CNBXiCustionTrackHelper.Instance.TrackGainItem(BelmeRixType.normal, item);
                    AddAdditionFunctionReward(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins, model.Count);
                    break;
                case CNBSpinDataManager.SpinContentType.magnet_force:
                    item.item_name = "magnet_force";
                    CNBXiCustionTrackHelper.Instance.TrackGainItem(BelmeRixType.normal, item);
                    AddAdditionFunctionReward(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce, model.Count);
                    break;
                default:
                    break;
            }
            GameObject go = Instantiate(AssetUtils.GetView("CNBConfirmRewardView"), transform.parent);
            go.GetComponent<CNBSpinConfirmRewardView>().Init(model);
            go.GetComponent<CNBSpinConfirmRewardView>().AfterCloseView = () =>
            {
                // The spin view may be destroyed before the confirm view closes; in that case
                // Unity's null check on this skips the animation.
                if (this == null)
                {
                    return;
                }
                // The winning slot's icon position is where the reward animation begins.
                CNBSpinContentItem spinItem = _cnbSpinContentHolder.FindSpinItem(model.ContentType).GetComponent<CNBSpinContentItem>();
                CNBSpinRewardAnimation.Init(model, spinItem.Icon.transform.position);
            };
        }

        /// <summary>
        /// Adds count to the running total, inserting the key on first use, and extends the type's
        /// active time by count through CNBTimeLimitAdditionFunctionManager.
        /// </summary>
        private void AddAdditionFunctionReward(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, float count)
        {
            if (!_additionFunctionRewardContainer.ContainsKey(type))
            {
                _additionFunctionRewardContainer.Add(type, count);
            }
            else {
                _additionFunctionRewardContainer[type] += count;
            }
            CNBTimeLimitAdditionFunctionManager.Instance.AddAdditionFunctionTime(type, count, false);
        }

        /// <summary>
        /// Shows the user package again and unsubscribes, so the data managers stop calling into a
        /// destroyed view.
        /// </summary>
        private void OnDestroy()
        {
            UpdateUserPackageState(true);
            CNBSpinDataManager.Instance.OnVideoSpinRemainTimesChange -= OnVideoSpinRemainTimesChange;
            CNBSpinDataManager.Instance.OnVideoSpinCountDownTimeChange -= OnVideoSpinCountDownTimeChange;
            CNBDataMananger.Instance.OnDiamondChange -= OnDiamondChange;
        }

        /// <summary>
        /// When the video icon is hidden, the free label is centred and the diamond icon moves to
        /// fixed anchors. When the icon is shown, only the icon is turned on and the layout is left
        /// as it is.
        /// </summary>
        private void RefreshVideoIconUI(bool showVideo)
        {
            videoIcon.SetActive(showVideo);
            if (!showVideo)
            {
                freeText.pivot = new Vector2(.5f, .5f);
                freeText.anchorMin = new Vector2(.5f, .25f);
                freeText.anchorMax = new Vector2(.5f, .25f);
                freeText.localPosition = Vector3.zero;
                diamondIcon.anchorMin = new Vector2(.3f, .279f);
                diamondIcon.anchorMax = new Vector2(.3f, .279f);
                diamondIcon.anchoredPosition = Vector3.zero;
            }
            
        }
    }
}
