/*
 * Renders one row of the daily task list and lets the player claim its coins. RefreshUI is the
 * entry point: it calls Init to look up child widgets and load sprites, reads the player's current
 * count for the task type, and fills the reward and description texts. RefreshStatu then picks the
 * row's look from the task status held by the daily data manager. Claiming adds coins, tells the
 * manager, and re-renders the row through the same RefreshStatu path.
 */
using System.Collections.Generic;
using CNBData;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBDailyTasksItem : MonoBehaviour
    {
        /// <summary>
        /// Sprite names are loaded from the "DailyTasks" group. claimImgPath and buleProgressBgPath
        /// are also read by the daily tasks view for its chest button.
        /// </summary>
        public const string ongoingImgPath = "cnb_dailyTask_progress";
        public const string claimImgPath = "cnb_dailyTask_claim";
        public const string receivedImgPath = "cnb_dailyTask_done";
        public const string afterGetCoinImgPath = "cnb_after_coin";
        public const string buleProgressBgPath = "cnb_dailyTask_progressBg";
        private Dictionary<string, GameObject> _allObjects;
        private Button getRewardBtn;
        private Text conditionText;
        private Text rewardText;
        private Text progressText;
        private Image progressImg;
        private Image coinImg;
        private Image progressBgImg;

        private Sprite ongoingImgAsset;
        private Sprite claimImgAsset;
        private Sprite receivedAsset;
        private Sprite afterGetCoinAsset;
        private Sprite buleProgressBgAsset;

        private CNBBtnFlashAnimation btnFlashAni;

        /// <summary>
        /// Player's progress for this row's task type, set by SetCurrentTypeNum and shown in the
        /// Ongoing state.
        /// </summary>
        private int currentTypeNum;
        /// <summary>
        /// Coin amount for this row, derived from the model's Reward after an int cast that
        /// truncates (150.9 becomes 150). It is added to the player's coins on claim.
        /// </summary>
        private int rewardCount;
        private void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            conditionText = _allObjects["TaskDescribe"].GetComponent<Text>();
            rewardText = _allObjects["ItemReward"].GetComponent<Text>();
            progressText = _allObjects["ItemProgressDes"].GetComponent<Text>();
            progressImg = _allObjects["ItemProgress"].GetComponent<Image>();
            progressBgImg = _allObjects["ItemProgressBg"].GetComponent<Image>();
            coinImg = _allObjects["ItemRewardType"].GetComponent<Image>();
            btnFlashAni = _allObjects["BtnFlashAnimation"].GetComponent<CNBBtnFlashAnimation>();
            // The claim button sits on the progress background object, so that image is both the
            // bar background and the claim target.
            getRewardBtn = progressBgImg.GetComponent<Button>();
            ongoingImgAsset = ZalleZa.CNBSpriteLoadHelper.LoadSprite("DailyTasks", ongoingImgPath);
            claimImgAsset = ZalleZa.CNBSpriteLoadHelper.LoadSprite("DailyTasks", claimImgPath);
            receivedAsset = ZalleZa.CNBSpriteLoadHelper.LoadSprite("DailyTasks", receivedImgPath);
            afterGetCoinAsset= ZalleZa.CNBSpriteLoadHelper.LoadSprite("DailyTasks", afterGetCoinImgPath);
            buleProgressBgAsset = ZalleZa.CNBSpriteLoadHelper.LoadSprite("DailyTasks", buleProgressBgPath);
        }

        public void RefreshUI(CNBDailyTasksItemModel model)
        {
            // Init runs on every refresh, so a freshly instantiated row needs no separate setup
            // call.
            Init();
            SetCurrentTypeNum(model.Type);
            rewardCount = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyTasksRewardCount((int) model.Reward);
            rewardText.text = Singleton<CNBDataMananger>.Instance.NumberFormat(rewardCount,false);
            // Description is used as a format string, with the task's condition count filling {0};
            // a description without {0} is shown unchanged.
            conditionText.text = string.Format(model.Description,
                MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyTasksConditionCount(model.Type));
            RefreshStatu(model);
        }

        private void RefreshStatu(CNBDailyTasksItemModel model)
        {
            // Defaults are reset on each refresh: white text, disabled button and a full bar. Each
            // status case then changes only what it needs, so Received's blue text does not carry
            // over to other states.
            RefreshTextColor(Color.white);
            getRewardBtn.interactable = false;
            progressImg.fillAmount = 1;
            switch (MonoSingleton<CNBDailyFunctionDataManager>.Instance.GetDailyTasksStatus(model.Type))
            {
                    case DailyTasksStatus.Ongoing :
                        btnFlashAni.StopFlashAnimation();
                        var target = MonoSingleton<CNBDailyFunctionDataManager>.Instance
                            .DailyTasksConditionCount(model.Type);
                        progressText.text = currentTypeNum+ "/" + target;
                        progressImg.sprite = ongoingImgAsset;
                        progressBgImg.sprite = buleProgressBgAsset;
                        progressImg.gameObject.SetActive(true);
                        // Fraction of the target reached: a count of 3 with a target of 10 gives
                        // 0.3, and the text reads "3/10".
                        progressImg.fillAmount =currentTypeNum * 1.0f / target;
                        break;
                    case DailyTasksStatus.Complete :
                        progressText.text = "Claim";
                        progressImg.gameObject.SetActive(false);
                        progressBgImg.sprite = claimImgAsset;
                        getRewardBtn.interactable = true;
                        // Earlier handlers are cleared first, so repeated Complete refreshes leave
                        // a single handler on the button.
                        getRewardBtn.onClick.RemoveAllListeners();
                        getRewardBtn.onClick.AddListener(() =>
                        {
                            // Days past 30 are logged as day_30, so game day 45 logs "day_30".
                            var gameDay = Singleton<CNBDataMananger>.Instance.GameDay;
                            Singleton<EventLogger>.Instance.LogEvent("daily_quest","day_"+ (gameDay > 30 ? 30 : gameDay),"claim_quest_" + model.Order);
                            ZalleZa.CNBCoinAnimationUtil.BlastParticleEffect(getRewardBtn.transform, MonoSingleton<CNBWindow.CNBUserPackage>.Instance.GetIcon(CNBWindow.CNBUserPackage.PackageType.Coin).transform, () =>
                            {
                                MonoSingleton<CNBWindow.CNBUserPackage>.Instance.CoinScaleAnimation();
                                // Coins are added only when the particle animation's callback
                                // runs, and rewardCount is read at that moment, not at click time.
                                Singleton<CNBDataMananger>.Instance.Coin += rewardCount;
                            }, ZalleZa.AnimationType.coin);
                            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnGetDailyTaskReward(model.Type);
                            // Re-renders from the manager's updated status; the next line keeps
                            // the button disabled whatever state that render chose.
                            RefreshStatu(model);
                            getRewardBtn.interactable = false;
                        });
                        break;
                    case DailyTasksStatus.Received :
                        btnFlashAni.StopFlashAnimation();
                        RefreshTextColor(ColorUtil.HexToColor("#6fc1ff"));
                        progressText.text = string.Empty;
                        progressImg.sprite = receivedAsset;
                        progressBgImg.sprite = buleProgressBgAsset;
                        progressImg.gameObject.SetActive(true);
                        coinImg.sprite = afterGetCoinAsset;
                        break;
            }
            // Resizes the bar image to the native size of whichever sprite the status case left on
            // it.
            progressImg.SetNativeSize();
        }

        /// <summary>
        /// Task types without a case here leave currentTypeNum at its previous value.
        /// </summary>
        private void SetCurrentTypeNum(DailyTasksType type)
        {
            switch (type)
            {
                case DailyTasksType.Score :
                    currentTypeNum = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyScore;
                    break;
                case DailyTasksType.BlastBalls :
                    currentTypeNum = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyBlastBalls;
                    break;
                case DailyTasksType.CompleteLevels :
                    currentTypeNum = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyCompleteLevels;
                    break;
                case DailyTasksType.PlayTimes :
                    currentTypeNum = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyPlayTimes;
                    break;
                case DailyTasksType.SpinTimes :
                    currentTypeNum = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailySpinTimes;
                    break;
            }
        }

        /// <summary>
        /// Only the condition and reward texts are tinted; the progress text keeps its own color.
        /// </summary>
        private void RefreshTextColor(Color color)
        {
            conditionText.color = color;
            rewardText.color = color;
        }
    }
}
