/*
 * Runs the spin wheel's data. Init overrides the default limits with the remote spin config, loads
 * the wheel items, and starts the video-spin refill timer. Video spins are stored charges up to a
 * cap, and one charge is added per cooldown interval measured from a persisted timestamp.
 * NextVideoSpinTime adds any charges already earned before it reports the time left, and a child
 * CountDownUtil ticks that time and raises the change events. A separate persisted counter of
 * spins played decides which weight table CurSpinType returns.
 */
namespace CNBData
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using FennoTro;
    using FennoTroSpin;
    using GiftClient;
    using BelmeRix;

    public class CNBSpinDataManager : MonoSingleton<CNBSpinDataManager>
    {
        public List<CNBSpinContentItemModel> SpinContentItemConfig;
        /// <summary>
        /// Keyed by content type; when the config repeats a type, the later model replaces the
        /// earlier one.
        /// </summary>
        public Dictionary<SpinContentType, CNBSpinContentItemModel> SpinContentItemConfigDic = new Dictionary<SpinContentType, CNBSpinContentItemModel>();
        public int SpinItemCount = 6;
        /// <summary>
        /// The cap on stored video spins, and also the count a new player starts with.
        /// </summary>
        public int MaxVideoSpinStorageTimes = 3;
        public int DiamondSpinCost = 5;
        private float VideoSpinCoolDownHours = 4f;
        private int SpinShowLevel = 8;
        /// <summary>
        /// Created lazily on the first countdown and then reused, so its handlers are attached only
        /// once.
        /// </summary>
        private CountDownUtil _videoSpinCountDownUtil;
        private bool _isSpinReady;
        private const string UNITY_CNB_CUR_VIDEO_SPIN_REMAIN_TIMES = "UNITY_CNB_CUR_VIDEO_SPIN_REMAIN_TIMES";
        private const string UNITY_CNB_VIDEO_SPIN_TOTAL_TIMES = "UNITY_CNB_VIDEO_SPIN_TOTAL_TIMES";
        private const string UNITY_CNB_PLAY_VIDEO_SPIN_TIME = "UNITY_CNB_PLAY_VIDEO_SPIN_TIME";
        private const int NormalSpinTimes = 3;
        public const string SpinIconPath = "Spin/cnb_spin_icon_";

        public event Action<int> OnVideoSpinRemainTimesChange;

        public event Action<long> OnVideoSpinCountDownTimeChange;

        public event Action<bool> OnSpinShowStateChange;

        public void Init()
        {
            // Remote values are applied before CheckVideoSpinCountDown at the end, so the
            // countdown uses the remote cap and cooldown.
            GiftRemoteConfig remoteConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig;
            if (remoteConfig != null)
            {
                GiftMiscConfig.SpinConfig spin_config = remoteConfig.misc_config.spin_config;
                if (spin_config != null)
                {
                    GiftMiscConfig.SpinConfig.VideoSpinConfig video_spin = spin_config.video_spin;
                    if (video_spin != null)
                    {
                        this.MaxVideoSpinStorageTimes = video_spin.max_storage_times;
                        this.VideoSpinCoolDownHours = (float) video_spin.cool_down_hours;
                    }
                    GiftMiscConfig.SpinConfig.DiamondSpinConfig diamond_spin = spin_config.diamond_spin;
                    if (diamond_spin != null)
                    {
                        this.DiamondSpinCost = diamond_spin.cost;
                    }
                    EffectRequirementConfig effect_requirement = spin_config.effect_requirement;
                    if (effect_requirement != null)
                    {
                        this.SpinShowLevel = effect_requirement.level;
                    }
                    // Without a requirement block the wheel is shown at once. With one, the
                    // current level and day must both reach it, and SpinShowLevel is taken from it
                    // in every case.
                    if ((effect_requirement == null) || ((MonoSingleton<BelmeRixData>.Instance.GameLevel >= effect_requirement.level) && (Singleton<CNBDataMananger>.Instance.GameDay >= effect_requirement.day)))
                    {
                        this._isSpinReady = true;
                        // The show event fires only during Init and only when ready, so listeners
                        // added later must query SpinIsReady instead.
                        if (this.OnSpinShowStateChange != null)
                        {
                            this.OnSpinShowStateChange(this._isSpinReady);
                        }
                    }
                }
            }
            this.SpinContentItemConfig = FennoTroSpin.CNBSpinContentItemModel.GetSpinContentItemConfig(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("Spin/CNBSpinContentItemConfig"));
            this.SpinContentItemConfig.ForEach(delegate (CNBSpinContentItemModel model) {
                if (!this.SpinContentItemConfigDic.ContainsKey(model.ContentType))
                {
                    this.SpinContentItemConfigDic.Add(model.ContentType, model);
                }
                else
                {
                    this.SpinContentItemConfigDic[model.ContentType] = model;
                }
            });
            // The item count follows the loaded config, replacing the default of 6.
            this.SpinItemCount = this.SpinContentItemConfig.Count;
            this.CheckVideoSpinCountDown();
        }

        public bool SpinIsReady()
        {
            // Checks the level against SpinShowLevel alone and ignores the day requirement used in
            // Init.
            return (MonoSingleton<BelmeRixData>.Instance.GameLevel >= this.SpinShowLevel);
        }

        private int CurRemainVideoSpinTimesInDisc
        {
            get
            {
                return this.GetValue<int>("UNITY_CNB_CUR_VIDEO_SPIN_REMAIN_TIMES", this.MaxVideoSpinStorageTimes);
            }
            set
            {
                this.SaveValue<int>("UNITY_CNB_CUR_VIDEO_SPIN_REMAIN_TIMES", value);
            }
        }

        private int TotalPlaySpinTimes
        {
            get
            {
                return this.GetValue<int>("UNITY_CNB_VIDEO_SPIN_TOTAL_TIMES", 0);
            }
            set
            {
                this.SaveValue<int>("UNITY_CNB_VIDEO_SPIN_TOTAL_TIMES", value);
            }
        }

        private long PlayVideoSpinTime
        {
            get
            {
                // Stored as a string of UTC seconds. The default "0" matters only when charges are
                // below the cap, and the setter stamps the time before that can happen.
                return long.Parse(this.GetValue<string>("UNITY_CNB_PLAY_VIDEO_SPIN_TIME", "0"));
            }
            set
            {
                this.SaveValue<string>("UNITY_CNB_PLAY_VIDEO_SPIN_TIME", value.ToString());
            }
        }

        public int CurRemainVideoSpinTimes
        {
            get
            {
                return this.CurRemainVideoSpinTimesInDisc;
            }
            set
            {
                // Leaving a full store is what starts the cooldown. For example, with a cap of 3,
                // going from 3 to 2 stamps the current time. Spending while below the cap leaves
                // the running timer alone.
                int currentRemainVideoSpinTimesInDisc = this.CurRemainVideoSpinTimesInDisc;
                if ((currentRemainVideoSpinTimesInDisc == this.MaxVideoSpinStorageTimes) && (value == (this.MaxVideoSpinStorageTimes - 1)))
                {
                    Debug.Log("[CNBSpinDataManager] : first video spin in max storage times");
                    this.PlayVideoSpinTime = TimeUtils.GetCurrentUTSeconds();
                }
                if (currentRemainVideoSpinTimesInDisc != value)
                {
                    // Values above the cap are cut to the cap; there is no lower bound here.
                    if (value >= this.MaxVideoSpinStorageTimes)
                    {
                        value = this.MaxVideoSpinStorageTimes;
                    }
                    this.CurRemainVideoSpinTimesInDisc = value;
                    if (this.OnVideoSpinRemainTimesChange != null)
                    {
                        this.OnVideoSpinRemainTimesChange(value);
                    }
                    // Runs only on a real change, which in turn fires the remaining-times event
                    // and restarts or clears the countdown.
                    this.CheckVideoSpinCountDown();
                }
            }
        }

        private void CheckVideoSpinCountDown()
        {
            long countDownTime = this.NextVideoSpinTime();
            Debug.Log("[CNBSpinDataManager] : check count down : " + TimeUtils.GetTimeFormat(countDownTime));
            // A positive time with room below the cap starts the countdown. Anything else sends -1
            // to listeners, meaning no countdown is shown.
            if ((countDownTime > 0L) && (this.CurRemainVideoSpinTimes < this.MaxVideoSpinStorageTimes))
            {
                if (this._videoSpinCountDownUtil == null)
                {
                    GameObject go = UnityEngine.Object.Instantiate<GameObject>(new GameObject {
                        name = "VideoSpinCountDown"
                    }, base.gameObject.transform, false);
                    this._videoSpinCountDownUtil = go.AddComponent<CountDownUtil>();
                    this._videoSpinCountDownUtil.OnCountDown += delegate (long l) {
                        if (this.OnVideoSpinCountDownTimeChange != null)
                        {
                            this.OnVideoSpinCountDownTimeChange(l);
                        }
                    };
                    this._videoSpinCountDownUtil.OnCountDownFinish += delegate {
                        Debug.Log("[CNBSpinDataManager] : spin count down finish");
                        // The new interval starts at this moment. The increment goes through the
                        // setter, so the cap, the event and a new countdown check all apply.
                        this.PlayVideoSpinTime = TimeUtils.GetCurrentUTSeconds();
                        this.CurRemainVideoSpinTimes++;
                        if (this.OnVideoSpinCountDownTimeChange != null)
                        {
                            this.OnVideoSpinCountDownTimeChange(-1L);
                        }
                        // Starts the next interval directly if charges are still short of the cap.
                        long nextTime = this.NextVideoSpinTime();
                        if (nextTime > 0L)
                        {
                            this._videoSpinCountDownUtil.StartCountDown(nextTime);
                        }
                    };
                }
                this._videoSpinCountDownUtil.StartCountDown(countDownTime);
            }
            else if (this.OnVideoSpinCountDownTimeChange != null)
            {
                this.OnVideoSpinCountDownTimeChange(-1L);
            }
        }

        /// <summary>
        /// Returns -1 when charges are full, otherwise the seconds until the next charge. It can
        /// also add earned charges and move the stored timestamp, so calling it changes persisted
        /// state and fires events.
        /// </summary>
        public long NextVideoSpinTime()
        {
            if (this.CurRemainVideoSpinTimes >= this.MaxVideoSpinStorageTimes)
            {
                return -1L;
            }
            float coolDownSeconds = this.VideoSpinCoolDownHours * 3600f;
            long passedSeconds = TimeUtils.GetCurrentUTSeconds() - this.PlayVideoSpinTime;
            Debug.Log("[CNBSpinDataManager] : pass time from last play video -> " + passedSeconds);
            // Whole intervals passed become new charges. For example, a 4 h cooldown is 14400 s;
            // 18000 s passed gives 1 charge with 3600 s left over. The timestamp moves to now
            // minus 3600, so the part-used interval carries forward.
            int addTimes = (int) (passedSeconds / coolDownSeconds);
            if (addTimes > 0)
            {
                Debug.Log("[CNBSpinDataManager] : Add Video Spin Times -> " + addTimes);
                float usedSeconds = passedSeconds % coolDownSeconds;
                this.PlayVideoSpinTime = (long) (TimeUtils.GetCurrentUTSeconds() - usedSeconds);
                // Added through the public setter, so the total is capped and listeners hear of
                // it.
                this.CurRemainVideoSpinTimes += addTimes;
                // Measured again from the moved clock: -1 when now full, else the rest of the
                // interval (3 h in the example).
                return this.NextVideoSpinTime();
            }
            long currentUTSeconds = TimeUtils.GetCurrentUTSeconds();
            Debug.Log("[CNBSpinDataManager] : last play video spin time : " + TimeUtils.ConvertUTCSecondToDateTime(this.PlayVideoSpinTime));
            Debug.Log("[CNBSpinDataManager] : cur time : " + TimeUtils.ConvertUTCSecondToDateTime(currentUTSeconds));
            // Float seconds are truncated to whole seconds for the countdown.
            float leftSeconds = coolDownSeconds - passedSeconds;
            long nextTime = (long) leftSeconds;
            Debug.Log(string.Concat(new object[] { "[CNBSpinDataManager] : nextVideoSpinTime float : ", TimeUtils.GetTimeFormat(leftSeconds), "; long : ", TimeUtils.GetTimeFormat(nextTime) }));
            return nextTime;
        }

        public SpinWeightType CurSpinType()
        {
            // Spins 0, 1 and 2 map by value onto the first three weight types in declaration
            // order. Spins 3 to 5 are Normal and spin 6 is Special.
            int totalPlaySpinTimes = this.TotalPlaySpinTimes;
            if (totalPlaySpinTimes < 3)
            {
                return (SpinWeightType) totalPlaySpinTimes;
            }
            if (totalPlaySpinTimes < 6)
            {
                return SpinWeightType.Normal;
            }
            return SpinWeightType.Special;
        }

        public void RefreshSpinCountDown()
        {
            this.CheckVideoSpinCountDown();
        }

        public void UpdateCurSpinType()
        {
            // Past 6 the count wraps to 3. After the three fixed spins the pattern repeats as
            // three Normal then one Special.
            this.TotalPlaySpinTimes++;
            if (this.TotalPlaySpinTimes > 6)
            {
                this.TotalPlaySpinTimes = 3;
            }
        }

        private void SaveValue<T>(string key, T value)
        {
            Singleton<CNBPrefsHelper>.Instance.SaveValue<T>(key, value);
        }

        private T GetValue<T>(string key, T defaultValue)
        {
            return Singleton<CNBPrefsHelper>.Instance.GetValue<T>(key, defaultValue);
        }

        public enum SpinContentType
        {
            double_coins,
            double_fire_speed,
            random_skin_bg,
            random_skin_cannon,
            random_skin_bullet,
            diamonds,
            magnet_force
        }

        /// <summary>
        /// The order of the first three members matters, since CurSpinType casts the counts 0 to 2
        /// to them.
        /// </summary>
        public enum SpinWeightType
        {
            FixDoubleFireSpeed,
            FixDoubleCoins,
            FixMagnetForce,
            Normal,
            Special
        }
    }
}
