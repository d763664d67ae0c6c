/*
 * Tracks a once-a-day login reward and a set of daily tasks, keeping every counter, date stamp and
 * status in CNBPrefsHelper under the keys declared below. Init loads the item configs, builds the
 * task lookup, runs the day-change check and makes sure a CountDownUtil exists. SetCurrentTime
 * then supplies server time, restarts the countdown to the next local midnight and runs the
 * day-change check again. The countdown's finish handler moves currentTime to that midnight and
 * resets again. Counter setters compare each new value with a day-start target and flip a task's
 * slot in a six-field status string.
 */
using System;
using System.Collections.Generic;
using BelmeRix;
using FennoTro;
using CNBWindow;
using DG.Tweening;
using GiftClient;
using GiftUnityNetwork;
using UnityEngine;

namespace CNBData
{
    public class CNBDailyFunctionDataManager : MonoSingleton<CNBDailyFunctionDataManager>
    {
        public const string DailyRewardPrefabPath = "DailyReward/DailyRewardWidget";
        public const string DailyTasksPrefabPath = "DailyTasks/DailyTasksWidget";

        /// <summary>
        /// Preference keys; renaming any of them makes the stored value for that key unreachable,
        /// so the getter falls back to its default.
        /// </summary>
        private const string UNITY_CNB_DAILY_REWARD_DAY = "UNITY_CNB_DAILY_REWARD_DAY";
        private const string UNITY_CNB_DAILY_REWARD_LAST_DATE_TIME = "UNITY_CNB_DAILY_REWARD_LAST_DATE_TIME";
        private const string UNITY_CNB_DAILY_TASKS_LAST_DATE_TIME = "UNITY_CNB_DAILY_TASKS_LAST_DATE_TIME";
        private const string UNITY_CNB_DAILY_TASKS_SCORE = "UNITY_CNB_DAILY_TASKS_SCORE";
        private const string UNITY_CNB_DAILY_TASKS_BLAST_BALLS = "UNITY_CNB_DAILY_TASKS_BLAST_BALLS";
        private const string UNITY_CNB_DAILY_TASKS_COMPLETE_LEVEL = "UNITY_CNB_DAILY_TASKS_COMPLETE_LEVEL";
        private const string UNITY_CNB_DAILY_TASKS_PLAY_TIMES = "UNITY_CNB_DAILY_TASKS_PLAY_TIMES";
        private const string UNITY_CNB_DAILY_TASKS_SPIN_TIMES = "UNITY_CNB_DAILY_TASKS_SPIN_TIMES";
        private const string UNITY_CNB_DAILY_TASKS_SPEED = "UNITY_CNB_DAILY_TASKS_SPEED";
        private const string UNITY_CNB_DAILY_TASKS_POWER = "UNITY_CNB_DAILY_TASKS_POWER";
        private const string UNITY_CNB_DAILY_TASKS_LEVEL = "UNITY_CNB_DAILY_TASKS_LEVEL";
        private const string UNITY_CNB_DAILY_TASKS_OFFLINE_COST = "UNITY_CNB_DAILY_TASKS_OFFLINE_COST";
        private const string UNITY_CNB_DAILY_TASKS_COIN_COST = "UNITY_CNB_DAILY_TASKS_COIN_COST";
        private const string UNITY_CNB_DAILY_TASKS_SPEED_COST = "UNITY_CNB_DAILY_TASKS_SPEED_COST";
        private const string UNITY_CNB_DAILY_TASKS_POWER_COST = "UNITY_CNB_DAILY_TASKS_POWER_COST";
        private const string UNITY_CNB_DAILY_TASKS_COMPLETE_TIMES = "UNITY_CNB_DAILY_TASKS_COMPLETE_TIMES";
        private const string UNITY_CNB_DAILY_TASKS_STATUS = "UNITY_CNB_DAILY_TASKS_STATUS";
        private const string UNITY_CNB_DAILY_TASKS_IS_FIRST_COMPLETE = "UNITY_CNB_DAILY_TASKS_IS_FIRST_COMPLETE";

        private const string UNITY_CNB_DAILY_REWARD_SHOW_IN_WINDOW_QUEUE = "UNITY_CNB_DAILY_REWARD_SHOW_IN_WINDOW_QUEUE";
        /// <summary>
        /// Six underscore-separated slots in the order Score, BlastBalls, CompleteLevels,
        /// PlayTimes, SpinTimes, Box, matching the indexes used by SetDailyTasksStatu and
        /// GetDailyTasksStatus.
        /// </summary>
        private const string InitialDailyTaskStatus = "Ongoing_Ongoing_Ongoing_Ongoing_Ongoing_Ongoing";

        /// <summary>
        /// Minimum value of the day's enter-game count before CanShowDailyReward reports true.
        /// </summary>
        private const int ShowDailyRewardAfterEnterGameTimes = 2;

        /// <summary>
        /// Local wall-clock time: server UTC plus the user's timezone hours. It holds
        /// default(DateTime) until SetCurrentTime runs.
        /// </summary>
        private DateTime currentTime;
        private bool hasInitData = false; //服务器时间是否已经初始化

        public CountDownUtil countDown;
        public List<CNBDailyRewardItemModel> DailyRewardList;
        public List<CNBDailyTasksItemModel> DailyTasksList;
        /// <summary>
        /// Filled by SetTaskDic; for each task type, only the first model of that type in the list
        /// is kept.
        /// </summary>
        public Dictionary<DailyTasksType, CNBDailyTasksItemModel> DailyTasksDic = new Dictionary<DailyTasksType, CNBDailyTasksItemModel>();
        public int DailyTasksBoxRewardCount = 5;

        public Action OnGetDailyReward;
        public Action OnCompleteTask;
        public Action OnChangeCurTime;
        public Action OnCountDownFinish;
        public Action OnDailyTaskStatuChange;

        /// <summary>
        /// Starts true and is only changed by CanShowDailyTasks, which caches its result here; the
        /// counter setters drop writes while it is false.
        /// </summary>
        private bool canShowDailyTasks = true;

        // 远程控制  默认值
        private GiftMiscConfig.DailyQuestsConfig DailyQuestsConfig = new GiftMiscConfig.DailyQuestsConfig()
        {
            enable = false,
            level = 15,
            game_day = 2,
        };

        // 远程控制  默认值
        private GiftMiscConfig.DailyGiftConfig DailyGiftConfig = new GiftMiscConfig.DailyGiftConfig()
        {
            enable = false,
            level = 5,
            game_day = 2,
        };

        #region Daily Reward

        public int DailyRewardDay
        {
            // Defaults to day 1 when nothing has been stored.
            get { return GetValue(UNITY_CNB_DAILY_REWARD_DAY, 1); }
            set
            {
                // Wraps the cycle with a single subtraction, e.g. 16 becomes 1 and 17 becomes 2,
                // but 31 would be stored as 16.
                if (value > 15)
                {
                    value -= 15;
                }

                // Stamping the claim with currentTime makes CanGetDailyReward and
                // CanShowDailyReward return false until the local day changes. The value is
                // written with the same TimeUtils pair used to read it back.
                LastRewardDateDay = TimeUtils.ConvertDateTimeToUTC(currentTime).ToString();
                SaveValue(UNITY_CNB_DAILY_REWARD_DAY, value);
                OnGetDailyReward?.Invoke();
            }
        }

        private string LastRewardDateDay
        {
            // The "0" default is parsed by Convert.ToInt64 as zero seconds before the date
            // comparison.
            get { return GetValue(UNITY_CNB_DAILY_REWARD_LAST_DATE_TIME, "0"); }
            set { SaveValue(UNITY_CNB_DAILY_REWARD_LAST_DATE_TIME, value); }
        }

        #endregion

        #region Daily Tasks

        public int DailyScore
        {
            get { return GetValue(UNITY_CNB_DAILY_TASKS_SCORE, 0); }
            set
            {
                // While quests are not allowed, counter writes are dropped, except the zeroing done
                // at the daily reset.
                if (!canShowDailyTasks)
                {
                    return;
                }

                SaveValue(UNITY_CNB_DAILY_TASKS_SCORE, value);
                // Also reached with 0 during the daily reset, when it can only complete a task
                // whose target is 0 or less.
                CheckTaskStatu(DailyTasksType.Score, value);
            }
        }

        public int DailyBlastBalls
        {
            get { return GetValue(UNITY_CNB_DAILY_TASKS_BLAST_BALLS, 0); }
            set
            {
                if (!canShowDailyTasks)
                {
                    return;
                }

                SaveValue(UNITY_CNB_DAILY_TASKS_BLAST_BALLS, value);
                CheckTaskStatu(DailyTasksType.BlastBalls, value);
            }
        }

        public int DailyCompleteLevels
        {
            get { return GetValue(UNITY_CNB_DAILY_TASKS_COMPLETE_LEVEL, 0); }
            set
            {
                if (!canShowDailyTasks)
                {
                    return;
                }

                SaveValue(UNITY_CNB_DAILY_TASKS_COMPLETE_LEVEL, value);
                CheckTaskStatu(DailyTasksType.CompleteLevels, value);
            }
        }

        public int DailyPlayTimes
        {
            get { return GetValue(UNITY_CNB_DAILY_TASKS_PLAY_TIMES, 0); }
            set
            {
                if (!canShowDailyTasks)
                {
                    return;
                }

                SaveValue(UNITY_CNB_DAILY_TASKS_PLAY_TIMES, value);
                CheckTaskStatu(DailyTasksType.PlayTimes, value);
            }
        }

        public int DailySpinTimes
        {
            get { return GetValue(UNITY_CNB_DAILY_TASKS_SPIN_TIMES, 0); }
            set
            {
                if (!canShowDailyTasks)
                {
                    return;
                }

                SaveValue(UNITY_CNB_DAILY_TASKS_SPIN_TIMES, value);
                CheckTaskStatu(DailyTasksType.SpinTimes, value);
            }
        }

        /// <summary>
        /// Not gated by canShowDailyTasks. Reaching exactly 5 marks the Box slot Complete.
        /// OnCompleteTask fires on every write, including the reset to 0.
        /// </summary>
        public int DailyTaskCompleteTimes
        {
            get { return GetValue(UNITY_CNB_DAILY_TASKS_COMPLETE_TIMES, 0); }
            set
            {
                SaveValue(UNITY_CNB_DAILY_TASKS_COMPLETE_TIMES, value);
                if (value == 5)
                {
                    SetDailyTasksStatu(DailyTasksType.Box, DailyTasksStatus.Complete);
                }

                OnCompleteTask?.Invoke();
            }
        }

        private string LastTasksDateDay
        {
            get { return GetValue(UNITY_CNB_DAILY_TASKS_LAST_DATE_TIME, "0"); }
            set { SaveValue(UNITY_CNB_DAILY_TASKS_LAST_DATE_TIME, value); }
        }

        /// <summary>
        /// Day-start snapshot of the speed property, used to scale the Score target; defaults to 1
        /// before the first reset.
        /// </summary>
        private float DailyTasksSpeed
        {
            get { return GetValue(UNITY_CNB_DAILY_TASKS_SPEED, 1f); }
            set { SaveValue(UNITY_CNB_DAILY_TASKS_SPEED, value); }
        }

        private float DailyTasksPower
        {
            get { return GetValue(UNITY_CNB_DAILY_TASKS_POWER, 1f); }
            set { SaveValue(UNITY_CNB_DAILY_TASKS_POWER, value); }
        }

        /// <summary>
        /// Day-start snapshot of the game level, used in the level^0.27 factor of the Score and
        /// BlastBalls targets.
        /// </summary>
        private int DailyTasksLevel
        {
            get { return GetValue(UNITY_CNB_DAILY_TASKS_LEVEL, 1); }
            set { SaveValue(UNITY_CNB_DAILY_TASKS_LEVEL, value); }
        }

        /// <summary>
        /// The four cost properties hold day-start snapshots, so reward amounts stay fixed while
        /// the player upgrades during the day. Until a snapshot exists, they read the live cost.
        /// </summary>
        private int DailyTasksCurOfflineCost
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_OFFLINE_COST, CNBUpgradeManager.Instance.CurOfflineCost());
            }
            set { SaveValue(UNITY_CNB_DAILY_TASKS_OFFLINE_COST, value); }
        }

        private int DailyTasksCurSpeedCost
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_SPEED_COST, CNBUpgradeManager.Instance.CurSpeedCost());
            }
            set { SaveValue(UNITY_CNB_DAILY_TASKS_SPEED_COST, value); }
        }

        private int DailyTasksCurPowerCost
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_POWER_COST, CNBUpgradeManager.Instance.CurPowerCost());
            }
            set { SaveValue(UNITY_CNB_DAILY_TASKS_POWER_COST, value); }
        }

        private int DailyTasksCurCoinCost
        {
            get
            {
                return GetValue(UNITY_CNB_DAILY_TASKS_COIN_COST, CNBUpgradeManager.Instance.CurCoinCost());
            }
            set { SaveValue(UNITY_CNB_DAILY_TASKS_COIN_COST, value); }
        }

        private string DailyTaskStatus
        {
            // Before the first daily reset, every slot reads Received, so no task can move to
            // Complete.
            get { return GetValue(UNITY_CNB_DAILY_TASKS_STATUS, "Received_Received_Received_Received_Received_Received"); }
            set { SaveValue(UNITY_CNB_DAILY_TASKS_STATUS, value); }
        }

        /// <summary>
        /// 当天的第一次完成任务，是否展示提示
        /// </summary>
        private bool IsFirstCompleteTask
        {
            // Reset to true each day. CheckTaskStatu uses it to enqueue the DailyTask window only
            // for the first completion of the day.
            get { return GetValue(UNITY_CNB_DAILY_TASKS_IS_FIRST_COMPLETE, true); }
            set { SaveValue(UNITY_CNB_DAILY_TASKS_IS_FIRST_COMPLETE, value); }
        }

        #endregion

        public bool HasShowDailyRewardInWindowQueue
        {
            get { return GetValue(UNITY_CNB_DAILY_REWARD_SHOW_IN_WINDOW_QUEUE, false); }
            set { SaveValue(UNITY_CNB_DAILY_REWARD_SHOW_IN_WINDOW_QUEUE, value); }
        }

        /// <summary>
        /// Must run before DailyTasksConditionCount or CheckTaskStatu are used, because they index
        /// DailyTasksDic. It runs InitDailyTasksData while currentTime may still be
        /// default(DateTime). In that case a reset only happens if the stored task date converts to
        /// an earlier day.
        /// </summary>
        public void Init()
        {
            DailyRewardList = CNBDailyRewardItemModel.GetDailyRewardItemConfig(CNBDivideGroupManager.Instance.AdjustResourcePath("CNBDailyRewardItemConfig"));
            DailyTasksList = CNBDailyTasksItemModel.GetDailyTasksItemConfig(CNBDivideGroupManager.Instance.AdjustResourcePath("CNBDailyTasksItemConfig"));

            SetTaskDic(DailyTasksList);
            InitDailyTasksData();
            SetCountDown();
        }

        /// <summary>
        /// Replaces the built-in defaults. If the remote values are null, CanShowDailyReward and
        /// CanShowDailyTasks return false instead of throwing.
        /// </summary>
        public void InitRemoteConfig()
        {
            DailyQuestsConfig = GiftConfigCache.Instance.RemoteConfig.misc_config.daily_quests_config;
            DailyGiftConfig = GiftConfigCache.Instance.RemoteConfig.misc_config.daily_gift_config;
        }

        /// <summary>
        /// utcTime is in milliseconds, hence the division by 1000 before converting to a date and
        /// shifting by the timezone hours. The countdown must already exist, which Init guarantees.
        /// </summary>
        public void SetCurrentTime(long utcTime)
        {
            currentTime = TimeUtils.ConvertUTCSecondToDateTime(utcTime / 1000)
                .AddHours(GiftUserInfoCache.Instance.CurrentUser.timezone);
            hasInitData = true;

            InitDailyTasksData();

            // Seconds until the next local midnight. For example, at 22:30:00 this is midnight of
            // the same day plus 86400, minus now, which gives 5400.
            var leftSpan = TimeUtils.ConvertDateTimeToUTC(new DateTime(currentTime.Year, currentTime.Month, currentTime.Day)) + 86400 -
                           TimeUtils.ConvertDateTimeToUTC(currentTime);
            countDown.StartCountDown(leftSpan);
            OnChangeCurTime?.Invoke();
        }

        /// <summary>
        /// noCheckEnterTimes bypasses only the enter-count rule. The config, level, game-day and
        /// server-time gates still apply.
        /// </summary>
        public bool CanShowDailyReward(bool noCheckEnterTimes = false)
        {
            //此处作为开发配置项
            if (CNBGlobalFunctionSwitchManager.Instance.DailyGiftUnlimitedSwitcher)
            {
                // The development switch skips every gate except the need for server time.
                return hasInitData;
            }

            if (DailyGiftConfig == null || !DailyGiftConfig.enable || DailyGiftConfig.level > MonoSingleton<BelmeRixData>.Instance.GameLevel
                || DailyGiftConfig.game_day > CNBDataMananger.Instance.GameDay || !hasInitData)
            {
                return false;
            }

            var enterTimes = CNBDataMananger.Instance.CurReallyDayEnterGameTimes;
            if (noCheckEnterTimes)
            {
                enterTimes = ShowDailyRewardAfterEnterGameTimes;
            }

            // A new day means a later year, or the same year with a larger DayOfYear. For example,
            // a claim on 31 Dec followed by a check on 1 Jan passes through the year branch.
            var lastDate = TimeUtils.ConvertUTCSecondToDateTime(Convert.ToInt64(LastRewardDateDay));
            if (currentTime.Year > lastDate.Year && enterTimes >= ShowDailyRewardAfterEnterGameTimes)
            {
                return true;
            }

            if (currentTime.Year == lastDate.Year && enterTimes >= ShowDailyRewardAfterEnterGameTimes)
            {
                return currentTime.DayOfYear > lastDate.DayOfYear;
            }

            return false;
        }

        /// <summary>
        /// Uses the same new-day test as CanShowDailyReward, without the config, enter-count or
        /// hasInitData gates.
        /// </summary>
        public bool CanGetDailyReward()
        {
            var lastDate = TimeUtils.ConvertUTCSecondToDateTime(Convert.ToInt64(LastRewardDateDay));

            if (currentTime.Year > lastDate.Year)
            {
                return true;
            }

            if (currentTime.Year == lastDate.Year)
            {
                return currentTime.DayOfYear > lastDate.DayOfYear;
            }

            return false;
        }

        /// <summary>
        /// 初始化每日任务被完成的条件数
        /// </summary>
        private void InitDailyTasksData()
        {
            // The date test runs on every call. The reset body runs at most once per local day,
            // because the first step stamps today's date.
            var lastDate = TimeUtils.ConvertUTCSecondToDateTime(Convert.ToInt64(LastTasksDateDay));

            if (currentTime.Year > lastDate.Year || (currentTime.Year == lastDate.Year && currentTime.DayOfYear > lastDate.DayOfYear))
            {
                LastTasksDateDay = TimeUtils.ConvertDateTimeToUTC(currentTime).ToString();
                // Snapshots the current upgrade stats, costs and level. The day's targets and
                // rewards are computed from these values.
                DailyTasksSpeed = CNBUpgradeManager.Instance.CurSpeedProperty();
                DailyTasksPower = CNBUpgradeManager.Instance.CurPowerProperty();
                DailyTasksCurOfflineCost = CNBUpgradeManager.Instance.CurOfflineCost();
                DailyTasksCurCoinCost = CNBUpgradeManager.Instance.CurCoinCost();
                DailyTasksCurSpeedCost = CNBUpgradeManager.Instance.CurSpeedCost();
                DailyTasksCurPowerCost = CNBUpgradeManager.Instance.CurPowerCost();
                DailyTasksLevel = MonoSingleton<BelmeRixData>.Instance.GameLevel;

                // Runs before the status string is rewritten, so it doesn't mark Box complete for
                // the new day.
                DailyTaskCompleteTimes = 0;
                // Temporarily allows counter writes so the zeroing isn't dropped while quests are
                // disabled, then restores the cached flag.
                var canShowBeforeReset = canShowDailyTasks;
                canShowDailyTasks = true;
                DailyScore = 0;
                DailyBlastBalls = 0;
                DailyCompleteLevels = 0;
                DailyPlayTimes = 0;
                DailySpinTimes = 0;
                canShowDailyTasks = canShowBeforeReset;
                // Written after the counters are zeroed, so any slot CheckTaskStatu changed during
                // the zeroing is overwritten with Ongoing.
                DailyTaskStatus = InitialDailyTaskStatus;
                IsFirstCompleteTask = true;
                HasShowDailyRewardInWindowQueue = false;
            }
        }

        /// <summary>
        /// Has a side effect: it stores its answer in canShowDailyTasks. Counters therefore stop
        /// accumulating after any call that returns false, until a later call returns true.
        /// </summary>
        public bool CanShowDailyTasks()
        {
            if (DailyQuestsConfig == null || !DailyQuestsConfig.enable || DailyQuestsConfig.level > MonoSingleton<BelmeRixData>.Instance.GameLevel ||
                DailyQuestsConfig.game_day > CNBDataMananger.Instance.GameDay || !hasInitData)
            {
                canShowDailyTasks = false;
                return false;
            }

            canShowDailyTasks = true;
            return true;
        }

        /// <summary>
        /// Increments the claim count first, which may mark Box Complete at 5, then marks this
        /// task's slot Received.
        /// </summary>
        public void OnGetDailyTaskReward(DailyTasksType type)
        {
            DailyTaskCompleteTimes++;
            SetDailyTasksStatu(type, DailyTasksStatus.Received);
        }

        public void SetDailyTasksStatu(DailyTasksType type, DailyTasksStatus statu)
        {
            // Relies on the stored string having six slots, which every string this class writes
            // does. A type outside the switch re-saves the string unchanged and still fires
            // OnDailyTaskStatuChange.
            var statuArray = DailyTaskStatus.Split('_');
            switch (type)
            {
                case DailyTasksType.Score:
                    statuArray[0] = statu.ToString();
                    break;

                case DailyTasksType.BlastBalls:
                    statuArray[1] = statu.ToString();
                    break;

                case DailyTasksType.CompleteLevels:
                    statuArray[2] = statu.ToString();
                    break;

                case DailyTasksType.PlayTimes:
                    statuArray[3] = statu.ToString();
                    break;

                case DailyTasksType.SpinTimes:
                    statuArray[4] = statu.ToString();
                    break;

                case DailyTasksType.Box:
                    statuArray[5] = statu.ToString();
                    break;
            }

            DailyTaskStatus = string.Join("_", statuArray);
            OnDailyTaskStatuChange?.Invoke();
        }

        public DailyTasksStatus GetDailyTasksStatus(DailyTasksType type)
        {
            var statuArray = DailyTaskStatus.Split('_');
            // Types outside the switch report Ongoing. Enum.Parse throws if a slot holds text that
            // isn't a DailyTasksStatus name.
            string returnStatu = DailyTasksStatus.Ongoing.ToString();

            switch (type)
            {
                case DailyTasksType.Score:

                    returnStatu = statuArray[0];
                    break;

                case DailyTasksType.BlastBalls:

                    returnStatu = statuArray[1];
                    break;

                case DailyTasksType.CompleteLevels:

                    returnStatu = statuArray[2];
                    break;

                case DailyTasksType.PlayTimes:

                    returnStatu = statuArray[3];
                    break;

                case DailyTasksType.SpinTimes:

                    returnStatu = statuArray[4];
                    break;

                case DailyTasksType.Box:

                    returnStatu = statuArray[5];
                    break;
            }

            return (DailyTasksStatus)Enum.Parse(typeof(DailyTasksStatus), returnStatu);
        }

        /// <summary>
        /// 根据任务类型获取该任务的条件数值
        /// </summary>
        public int DailyTasksConditionCount(DailyTasksType type)
        {
            // Throws KeyNotFoundException if the loaded config had no model of this type. Types
            // other than Score and BlastBalls use the raw condition.
            var conditionValue = (int)DailyTasksDic[type].Condition;
            var resultValue = conditionValue;

            switch (type)
            {
                case DailyTasksType.Score:
                    // Example: speed 1, power 1, condition 1000 and level 2 give about 1000 ×
                    // 1.206 = 1206, which rounds up to the next multiple of 500, giving 1500. At
                    // level 1, the result stays 1000.
                    resultValue = Ceiling(DailyTasksSpeed * DailyTasksPower * conditionValue * Mathf.Pow(DailyTasksLevel, 0.27f), 500);
                    break;

                case DailyTasksType.BlastBalls:
                    // Example: condition 50 at level 1 is 50, which rounds up to 100.
                    resultValue = Ceiling(conditionValue * Mathf.Pow(DailyTasksLevel, 0.27f), 100);
                    break;
            }

            return resultValue;
        }

        /// <summary>
        /// 根据盲盒奖励系数，获取本体给予的金币奖励数
        /// </summary>
        public int DailyTasksRewardCount(int reward)
        {
            // Averages the four snapshot costs and rounds the average up to a multiple of 100
            // before applying the multiplier. For example, costs 120, 80, 200 and 100 average to
            // 125, which rounds to 200; with reward 3, the result is 600.
            var rewardCount = Ceiling((DailyTasksCurCoinCost + DailyTasksCurOfflineCost +
                                       DailyTasksCurSpeedCost + DailyTasksCurPowerCost) / 4f, 100);
            rewardCount = rewardCount * reward;
            return rewardCount;
        }

        /// <summary>
        /// 根据每日宝箱对应的奖励倍数获取总的奖励数量
        /// </summary>
        /// <param name="reward">奖励倍数。1，2，3...</param>
        public int DailyRewardCoinCount(float reward)
        {
            // Sums the four snapshot costs and truncates after scaling. For example, a sum of 500
            // with reward 1.25 gives 625.
            var value = DailyTasksCurCoinCost + DailyTasksCurOfflineCost + DailyTasksCurSpeedCost + DailyTasksCurPowerCost;
            value = (int)(value * reward);
            return value;
        }

        /// <summary>
        /// 初始化每日宝箱时，直接更新任务是否完成，避免跳转界面轮询监测
        /// </summary>
        public void CheckAllTaskStatu()
        {
            // Same test as CheckTaskStatu, but without the tip or the window queue. The Box slot
            // is left to DailyTaskCompleteTimes.
            CheckTasksStatuNoView(DailyTasksType.BlastBalls, DailyBlastBalls);
            CheckTasksStatuNoView(DailyTasksType.Score, DailyScore);
            CheckTasksStatuNoView(DailyTasksType.CompleteLevels, DailyCompleteLevels);
            CheckTasksStatuNoView(DailyTasksType.PlayTimes, DailyPlayTimes);
            CheckTasksStatuNoView(DailyTasksType.SpinTimes, DailySpinTimes);
        }

        /// <summary>
        /// 是否有完成的已解锁任务
        /// </summary>
        public bool HasCompleteTask()
        {
            // Includes the Box slot, so a completed but unclaimed box also counts.
            var statuArray = DailyTaskStatus.Split('_');
            foreach (var statu in statuArray)
            {
                if (statu.Equals(DailyTasksStatus.Complete.ToString()))
                {
                    return true;
                }
            }

            return false;
        }

        public GameObject CreatWidgetTip(Transform targetTransform,
            Vector2 localPos)
        {
            // The caller owns the returned object. It is parented to targetTransform at localPos.
            var go = (GameObject)Instantiate(AssetUtils.GetView("Animation/upgradeTagPoint"), targetTransform);
            var tran = go.transform;
            tran.localPosition = localPos;
            var y = localPos.y;

            // Two bounce beats of 0.26 s each: a 6-unit hop, a tilt to -20 then +20 degrees, and a
            // scale pulse from 1 to 1.1. SetUpdate(true) makes it ignore Time.timeScale, and the
            // sequence loops forever in yoyo mode.
            DOTween.Sequence().Append(tran.DOLocalMoveY(y + 6, 0.13f))
                .Append(tran.DOLocalMoveY(y, 0.13f)).Insert(0f, tran.DORotate(new Vector3(0f, 0f, -20), 0.26f))
                .Insert(0f, tran.DOScale(1, 0.13f)).Insert(0.13f, tran.DOScale(1.1f, 0.13f))
                .Append(tran.DOLocalMoveY(y + 6, 0.13f))
                .Append(tran.DOLocalMoveY(y, 0.13f)).Insert(0.26f, tran.DORotate(new Vector3(0f, 0f, 20f), 0.26f))
                .Insert(0.26f, tran.DOScale(1, 0.13f)).Insert(0.39f, tran.DOScale(1.1f, 0.13f)).SetAutoKill(true).SetUpdate(true)
                .SetLoops(-1, LoopType.Yoyo);
            return go;
        }

        private void CheckTasksStatuNoView(DailyTasksType type, int value)
        {
            // Only moves an Ongoing slot, so Complete and Received slots are never downgraded.
            if (value >= DailyTasksConditionCount(type) && GetDailyTasksStatus(type) == DailyTasksStatus.Ongoing)
            {
                SetDailyTasksStatu(type, DailyTasksStatus.Complete);
            }
        }

        private void CheckTaskStatu(DailyTasksType type, int value)
        {
            if (value >= DailyTasksConditionCount(type) && GetDailyTasksStatus(type) == DailyTasksStatus.Ongoing)
            {
                SetDailyTasksStatu(type, DailyTasksStatus.Complete);
                // Shows the tip with the task description formatted with its computed target. This
                // happens on every completion, not only the first one of the day.
                var objMsgbox = CNBTopWindow.Instance.ShowView("DailyTasks/CNBDailyTasksTip");
                var model = DailyTasksDic[type];
                objMsgbox.GetComponent<CNBDailyTasksTip>().RefreshUI(string.Format(model.Description, DailyTasksConditionCount(model.Type)));

                if (!IsFirstCompleteTask)
                {
                    return;
                }

                MonoSingleton<CNBMainViewWindowQueue>.Instance.EnQueue(WindowType.DailyTask);

                IsFirstCompleteTask = false;
            }
        }

        /// <summary>
        /// The dictionary is never cleared, so calling Init again keeps the earlier models for
        /// types already present.
        /// </summary>
        private void SetTaskDic(List<CNBDailyTasksItemModel> list)
        {
            foreach (var model in list)
            {
                if (!DailyTasksDic.ContainsKey(model.Type))
                {
                    DailyTasksDic.Add(model.Type, model);
                }
            }
        }

        private void SetCountDown()
        {
            // The component and its finish handler are added only once, so repeated calls don't
            // stack handlers.
            if (countDown == null)
            {
                countDown = gameObject.AddComponent<CountDownUtil>();
                countDown.OnCountDownFinish += () =>
                {
                    // Moves currentTime to the following local midnight, e.g. 23:59 of one day
                    // becomes 00:00 of the next, so InitDailyTasksData sees a new day.
                    currentTime = TimeUtils.ConvertUTCSecondToDateTime(TimeUtils.ConvertDateTimeToUTC(new DateTime(currentTime.Year, currentTime.Month, currentTime.Day)) + 86400);
                    InitDailyTasksData();
                    OnCountDownFinish?.Invoke();
                };
            }
        }

        /// <summary>
        /// Rounds up to the next multiple of range. For example, num 1206 with range 500 gives 1206
        /// / 500 = 2, and (2 + 1) × 500 = 1500, while 1000 is returned as is. A zero range would
        /// throw DivideByZeroException.
        /// </summary>
        private int Ceiling(float num, int range)
        {
            var ceilNum = Mathf.CeilToInt(num);
            if (ceilNum % range == 0)
            {
                return ceilNum;
            }

            return (ceilNum / range + 1) * range;
        }

        /// <summary>
        /// Unity calls this with true on pause and false on resume. The remaining time is captured
        /// first, so a failed sync can restart the countdown from it.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            SetCountDown();
            var remainingTime = countDown.GetRemainTime();

            if (!pauseStatus)
            {
                Client.SyncTime((onSuccess) =>
                {
                    // A successful sync re-runs the day check and restarts the countdown from
                    // server time, and also passes the time to the VIP manager.
                    SetCurrentTime(onSuccess.utc_time);
                    MonoSingleton<CNBSubscribeVIPManager>.Instance.SetCurrentTime(onSuccess.utc_time);
                }, (onFail) =>
                {
                    countDown.StartCountDown(remainingTime);
                });
            }
        }

        #region Save

        /// <summary>
        /// Every persisted value in this class goes through this pair, so changing the storage only
        /// needs these two methods.
        /// </summary>
        private void SaveValue<T>(string key, T value)
        {
            CNBPrefsHelper.Instance.SaveValue(key, value);
        }

        private T GetValue<T>(string key, T defaultValue)
        {
            return CNBPrefsHelper.Instance.GetValue(key, defaultValue);
        }

        #endregion
    }
}
