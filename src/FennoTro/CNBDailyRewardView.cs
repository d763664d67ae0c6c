/*
 * Runs the daily reward window. Awake looks up named children and takes the reward list from
 * CNBDailyFunctionDataManager; Start logs the show event, wires the buttons, builds the tiles
 * through CreatItem, which sets CurrentReward and CurrentRewardObj for everything after it, and
 * lays out the buttons for the current reward type. A claim, at rate 1 from the plain button or
 * rate 2 from the video button, advances the day counter at once and then either flies coins or
 * diamonds to the package icon and closes, or opens the box reward view, whose OnBackToView closes
 * this window. OnClickBack closes behind a transition mask and then calls OnCloseWindow.
 */
namespace FennoTro
{
    using CNBData;
    using BelmeRix;
    using CNBRoot;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using ZalleZa;
    using CNBWindow;
    using UnityEngine;
    using UnityEngine.UI;

    public class CNBDailyRewardView : MonoBehaviour
    {
        private const string itemPrefabPath = "DailyReward/CNBDailyRewardItem";
        private const string nextIconPrefabPath = "DailyReward/CNBDailyRewardNext";
        private const string afterClaimBtnBgPath = "cnb_dr_after_claim";
        private const string OnClickEffectPath = "DailyEffect/CNBOnClickEffect";
        private Dictionary<string, GameObject> _allObjects;
        /// <summary>
        /// Ordered by day, with index i - 1 read as day i in CreatItem.
        /// </summary>
        private List<CNBDailyRewardItemModel> rewardList;
        private Transform scrollContent;
        private Button backBtn;
        private Button claimBtn;
        private Button videoClaimBtn;
        /// <summary>
        /// Set only in CreatItem, for the day equal to DailyRewardDay; Start and OnClickClaim
        /// dereference them, so that day must lie between 1 and the list length.
        /// </summary>
        private GameObject CurrentRewardObj;
        private CNBDailyRewardItemModel CurrentReward;
        private CNBBtnFlashAnimation btnFlashAnimation;
        private CNBBtnFlashAnimation btnFlashAnimation2;
        private Text clickDes;
        private Text curRewardText;
        private GameObject onClickItemEffect;
        private Image curRewardIcon;
        /// <summary>
        /// Called from the second callback of the transition mask in OnClickBack.
        /// </summary>
        public Action OnCloseWindow;

        private void Awake()
        {
            this._allObjects = GameUIUtils.CollectAllGameObjects(base.gameObject);
            this.rewardList = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyRewardList;
            this.scrollContent = this._allObjects["Content"].transform;
            this.backBtn = this._allObjects["BackBtn"].GetComponent<Button>();
            this.claimBtn = this._allObjects["ClickBtn"].GetComponent<Button>();
            this.videoClaimBtn = this._allObjects["DoubleBtn"].GetComponent<Button>();
            this.btnFlashAnimation = this._allObjects["BtnFlashAnimation"].GetComponent<CNBBtnFlashAnimation>();
            this.btnFlashAnimation2 = this._allObjects["BtnFlashAnimation2"].GetComponent<CNBBtnFlashAnimation>();
            this.clickDes = this._allObjects["ClickDes"].GetComponent<Text>();
            this.curRewardText = this._allObjects["curRewardCount"].GetComponent<Text>();
            this.curRewardIcon = this._allObjects["curRewardIcon"].GetComponent<Image>();
            this.onClickItemEffect = AssetUtils.GetParticle("DailyEffect/CNBOnClickEffect");
        }

        /// <summary>
        /// Shows the mask and sends a particle burst from the summary icon to the package icon; the
        /// currency is credited only when the burst calls back, and 0.86 s later the mask closes
        /// and the window shuts.
        /// </summary>
        private void CoinDiamondAnimation(ZalleZa.AnimationType type, int reward)
        {
            CNBMaskUtil.ShowMask();
            // Any type other than diamond uses the coin package icon.
            CNBUserPackage.PackageType packageType = CNBUserPackage.PackageType.Coin;
            if (type == ZalleZa.AnimationType.diamond)
            {
                packageType = CNBUserPackage.PackageType.Diamond;
            }
            CNBCoinAnimationUtil.BlastParticleEffect(this.curRewardIcon.transform, MonoSingleton<CNBUserPackage>.Instance.GetIcon(packageType).transform, delegate {
                if (type == ZalleZa.AnimationType.coin)
                {
                    MonoSingleton<CNBUserPackage>.Instance.CoinScaleAnimation();
                    Singleton<CNBDataMananger>.Instance.Coin += reward;
                }
                else if (type == ZalleZa.AnimationType.diamond)
                {
                    MonoSingleton<CNBUserPackage>.Instance.DiamondScaleAnimation();
                    Singleton<CNBDataMananger>.Instance.Diamond += reward;
                }
                base.StartCoroutine(CNBCoroutineUtil.DelayAction(0.86f, delegate {
                    CNBMaskUtil.CloseMask();
                    this.OnClickBack();
                }));
            }, type);
        }

        /// <summary>
        /// Makes one tile per list entry: days before DailyRewardDay are claimed, that day is
        /// today, later days are upcoming, so with DailyRewardDay 3 days 1 and 2 show claimed and
        /// day 3 today. A next arrow follows every tile except days 5, 10 and 15.
        /// </summary>
        private void CreatItem()
        {
            GameObject itemPrefab = AssetUtils.GetView("DailyReward/CNBDailyRewardItem", null, true);
            GameObject nextIconPre = AssetUtils.GetView("DailyReward/CNBDailyRewardNext", null, true);
            int nextRewardDay = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyRewardDay;
            for (int i = 1; i <= this.rewardList.Count; i++)
            {
                if (nextRewardDay > i)
                {
                    GameObject prefab = UnityEngine.Object.Instantiate<GameObject>(itemPrefab, this.scrollContent);
                    prefab.GetComponent<CNBDailyRewardItem>().RefreshUI(this.rewardList[i - 1], DailyRewardStatus.HasGot, i);
                }
                else if (nextRewardDay == i)
                {
                    this.CurrentRewardObj = UnityEngine.Object.Instantiate<GameObject>(itemPrefab, this.scrollContent);
                    this.CurrentRewardObj.GetComponent<CNBDailyRewardItem>().RefreshUI(this.rewardList[i - 1], DailyRewardStatus.CurReward, i);
                    this.CurrentReward = this.rewardList[i - 1];
                }
                else if (nextRewardDay < i)
                {
                    GameObject prefab = UnityEngine.Object.Instantiate<GameObject>(itemPrefab, this.scrollContent);
                    prefab.GetComponent<CNBDailyRewardItem>().RefreshUI(this.rewardList[i - 1], DailyRewardStatus.willGet, i);
                }
                if ((i != 5) && (i != 10) && (i != 15))
                {
                    UnityEngine.Object.Instantiate<GameObject>(nextIconPre, this.scrollContent);
                }
            }
            // Copies the current tile's count text and icon into the summary display; both were
            // set by RefreshUI above.
            this.curRewardText.text = this.CurrentRewardObj.GetComponent<CNBDailyRewardItem>().rewardCount.text;
            this.curRewardIcon.sprite = this.CurrentRewardObj.GetComponent<CNBDailyRewardItem>().rewardIcon.sprite;
        }

        private void OnClickBack()
        {
            // PlayOnce gets two callbacks: the first posts the package notification with all flags
            // true, reversing the false flags posted in Start, and closes the view; the second
            // calls OnCloseWindow.
            MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(delegate {
                Hashtable data = new Hashtable();
                data.Add("HideCoinsAdd", true);
                data.Add("DiamondAddStatu", true);
                data.Add("WithAnim", true);
                NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, data);
                WindowManager.CloseView("DailyReward/CNBDailyRewardView");
            }, delegate {
                if (this.OnCloseWindow != null)
                {
                    this.OnCloseWindow();
                }
            });
        }

        /// <summary>
        /// rate multiplies coin and diamond amounts, so a diamond RewardCount of 5 at rate 2 gives
        /// 10; box rewards ignore it.
        /// </summary>
        private void OnClickClaim(int rate)
        {
            int day = Singleton<CNBDataMananger>.Instance.GameDay;
            switch (this.CurrentReward.Type)
            {
                case DailyRewardType.Coin:
                    this.OnClickItemEffect();
                    this.CoinDiamondAnimation(ZalleZa.AnimationType.coin, MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyRewardCoinCount(this.CurrentReward.RewardCount) * rate);
                    break;

                case DailyRewardType.Diamond:
                    this.OnClickItemEffect();
                    this.CoinDiamondAnimation(ZalleZa.AnimationType.diamond, ((int) this.CurrentReward.RewardCount) * rate);
                    break;

                case DailyRewardType.Box:
                {
                    // OnBackToView is assigned after ShowBoxReward, which is enough because it is
                    // only read on the second continue click.
                    GameObject curView = Singleton<CNBTopWindow>.Instance.ShowView("DailyReward/CNBDailyRewardBoxReward");
                    curView.GetComponent<CNBDailyRewardBoxReward>().ShowBoxReward(this.CurrentReward);
                    curView.GetComponent<CNBDailyRewardBoxReward>().OnBackToView = new Action(this.OnClickBack);
                    break;
                }
            }
            // The day label is capped at 30, so game day 45 logs "day_30".
            Singleton<EventLogger>.Instance.LogEvent("daily_gift", "day_" + ((day > 30) ? 30 : day), "claim", null);
            // The day counter and the tile advance right away, before the coin animation ends or
            // the box is collected.
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyRewardDay++;
            this.CurrentRewardObj.GetComponent<CNBDailyRewardItem>().UpdateStatu(DailyRewardStatus.HasGot);
            this.claimBtn.interactable = false;
            // The plain claim also swaps the button sprite and text color; each rate stops only
            // its own button's flash animation.
            if (rate == 1)
            {
                this.claimBtn.GetComponent<Image>().sprite = CNBSpriteLoadHelper.LoadSprite("DailyReward", "cnb_dr_after_claim");
                this.clickDes.color = ColorUtil.HexToColor("#409FE8");
                this.btnFlashAnimation.StopFlashAnimation();
            }
            else
            {
                this.btnFlashAnimation2.StopFlashAnimation();
            }
        }

        private void OnClickItemEffect()
        {
            // The effect is parented to the current tile's icon so it appears on that tile.
            UnityEngine.Object.Instantiate<GameObject>(this.onClickItemEffect, this.CurrentRewardObj.GetComponent<CNBDailyRewardItem>().rewardIcon.transform);
        }

        /// <summary>
        /// Order matters: CreatItem must run before the final type check, which reads
        /// CurrentReward.
        /// </summary>
        private void Start()
        {
            // Read once and captured by the close listener below.
            int day = Singleton<CNBDataMananger>.Instance.GameDay;
            Singleton<EventLogger>.Instance.LogEvent("daily_gift", "day_" + ((day > 30) ? 30 : day), "show", null);
            this.backBtn.onClick.AddListener(delegate {
                Singleton<EventLogger>.Instance.LogEvent("daily_gift", "day_" + ((day > 30) ? 30 : day), "close", null);
                this.OnClickBack();
            });
            this.CreatItem();
            this.claimBtn.onClick.AddListener(delegate {
                this.OnClickClaim(1);
            });
            this.videoClaimBtn.onClick.AddListener(delegate {
                Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "video_double", null);
                // Whether or not a video is ready, and whichever reward flag the callback reports,
                // the claim goes through at rate 2; only the logged events differ.
                if (Singleton<CNBADShowManager>.Instance.IsVideoReady())
                {
                    Singleton<CNBADShowManager>.Instance.ShowVideo("DailyGiftCoinsDouble", delegate (bool reward, bool hasShowVideo) {
                        if (hasShowVideo)
                        {
                            Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "video_double_showed", null);
                        }
                        if (reward)
                        {
                            this.OnClickClaim(2);
                        }
                        else
                        {
                            this.OnClickClaim(2);
                        }
                    });
                }
                else
                {
                    this.OnClickClaim(2);
                }
            });
            Hashtable data = new Hashtable();
            data.Add("HideCoinsAdd", false);
            data.Add("DiamondAddStatu", false);
            data.Add("WithAnim", false);
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, data);
            // Box rewards have no doubled claim, so the video button is hidden and the claim
            // button is centred by setting its x anchors to 0.5 and its x position to 0; only the
            // first flash animation stays shown.
            if (this.CurrentReward.Type == DailyRewardType.Box)
            {
                this.videoClaimBtn.gameObject.SetActive(false);
                RectTransform rtf = this.claimBtn.GetComponent<RectTransform>();
                rtf.anchorMin = new Vector2(0.5f, rtf.anchorMin.y);
                rtf.anchorMax = new Vector2(0.5f, rtf.anchorMax.y);
                rtf.anchoredPosition = new Vector2(0f, rtf.anchoredPosition.y);
                this.btnFlashAnimation.gameObject.SetActive(true);
                this.btnFlashAnimation2.gameObject.SetActive(false);
                this.btnFlashAnimation2.StopFlashAnimation();
            }
            else
            {
                this.btnFlashAnimation2.gameObject.SetActive(true);
                this.btnFlashAnimation.gameObject.SetActive(false);
                this.btnFlashAnimation.StopFlashAnimation();
            }
        }
    }
}
