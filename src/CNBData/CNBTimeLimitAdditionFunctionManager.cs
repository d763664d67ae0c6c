/*
 * Runs three timed boosts (fire speed, coins, magnet force) whose remaining seconds survive app
 * pauses and restarts. Each boost's remainder is held in two places: a persisted value, and a live
 * CountDownUtil child object that is created the first time the boost has time left. Whenever a
 * live counter exists, CheckStorageAndDiscRemainTimes takes its value as the truth and writes it
 * back to storage. On pause or destroy, each remainder is flushed and the current time is stamped,
 * so Init can subtract the time spent away. Listeners must subscribe before Init to receive
 * OnAdditionFunctionStart for boosts restored from storage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using DG.Tweening;
using Facebook.Unity;

namespace CNBData
{
    public class CNBTimeLimitAdditionFunctionManager : MonoSingleton<CNBTimeLimitAdditionFunctionManager>
    {
        /// <summary>
        /// The boost's enum name is appended to each key, for example the key plus "Coins", so
        /// every boost keeps its own pair of stored values.
        /// </summary>
        private const string UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_REMIAN_TIME = "UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_REMIAN_TIME";
        private const string UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME = "UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME";
        

        public enum DoubleFunctionType
        {
            FireSpeed,
            Coins,
            MagnetForce
        }

        /// <summary>
        /// Raised from a counter's tick callback, and once by AddAdditionFunctionTime when the time
        /// changes without restarting the counter.
        /// </summary>
        public event Action<DoubleFunctionType, System.Int64> OnAdditionFunctionRemainTimeChange = null;
        public event Action<DoubleFunctionType> OnAdditionFunctionFinish = null;
        /// <summary>
        /// The Int64 argument is the remaining seconds at the moment the boost becomes active,
        /// either restored in Init or newly granted.
        /// </summary>
        public event Action<DoubleFunctionType, System.Int64> OnAdditionFunctionStart = null;

        /// <summary>
        /// A per-type cache of effect minutes, filled on the first call to
        /// AdditionFunctionEffectMaxMinutes for that type.
        /// </summary>
        private Dictionary<DoubleFunctionType, float> _maxDefaultRemianTime = new Dictionary<DoubleFunctionType, float>();
        private Dictionary<DoubleFunctionType, CountDownUtil> _countDownContainer = new Dictionary<DoubleFunctionType, CountDownUtil>();

        /// <summary>
        /// Warms the minutes cache, then restores each boost, deducting offline time and starting
        /// its counter if any time is left.
        /// </summary>
        public void Init()
        {
            AdditionFunctionEffectMaxMinutes(DoubleFunctionType.FireSpeed);
            AdditionFunctionEffectMaxMinutes(DoubleFunctionType.Coins);
            AdditionFunctionEffectMaxMinutes(DoubleFunctionType.MagnetForce);

            StartCheckCountDown(DoubleFunctionType.FireSpeed);
            StartCheckCountDown(DoubleFunctionType.Coins);
            StartCheckCountDown(DoubleFunctionType.MagnetForce);
        }

        /// <summary>
        /// Example: offline stamp 1000, now 1090, so 90 seconds passed. A stored remainder of 300
        /// becomes 210, and one of 60 becomes 0. If no stamp exists, the stamp defaults to now and
        /// nothing is deducted. If the clock reads earlier than the stamp, the remainder is kept.
        /// </summary>
        private void StartCheckCountDown(DoubleFunctionType type)
        {
            System.Int64 offlineTime = GetAdditionFunctionOfflineTimeDisc(type);
            System.Int64 curTiem = TimeUtils.GetCurrentUTSeconds();
            System.Int64 offSpaceTime = curTiem - offlineTime;

            System.Int64 remainSeconds = AdditionFunctionRemainSeconds(type);

            if (offSpaceTime > 0)
            {
                if (offSpaceTime > remainSeconds)
                {
                    SetAdditionFunctionRemainTimeDisc(type, 0);
                }
                else
                {
                    System.Int64 tempRemainTime = remainSeconds - offSpaceTime;
                    SetAdditionFunctionRemainTimeDisc(type, tempRemainTime);
                }
            }

            // Read again, because the branch above may have rewritten the stored remainder.
            remainSeconds = AdditionFunctionRemainSeconds(type);
            if(remainSeconds > 0)
            {
                if(OnAdditionFunctionStart != null)
                {
                    Debug.Log("[CNBTimeLimitAdditionFunctionManager] : OnAdditionFunctionStart type : " + type);

                    OnAdditionFunctionStart(type, remainSeconds);
                }
                CheckCountDown(type);
            }
        }

        /// <summary>
        /// Reuses this type's counter if there is one. Otherwise it builds a child object carrying
        /// a new CountDownUtil. Nothing happens when no time remains.
        /// </summary>
        private void CheckCountDown(DoubleFunctionType type)
        {
            System.Int64 remainSeconds = AdditionFunctionRemainSeconds(type);

            if(remainSeconds > 0)
            {
                if(_countDownContainer.ContainsKey(type))
                {
                    _countDownContainer[type].StartCountDown(remainSeconds);
                }
                else
                {
                    GameObject prototype = new GameObject();
                    prototype.name = "CNBTimeLimitAdditionFunctionManager_" + type;
                    // The copy is parented under the manager with worldPositionStays false. It,
                    // not the prototype, carries the counter.
                    GameObject tofunc = UnityEngine.Object.Instantiate(prototype, base.gameObject.transform, false);
                    CountDownUtil co = tofunc.AddComponent<CountDownUtil>();
                    // Each closure captures its own type, so one shared event can tell the three
                    // counters apart.
                    co.OnCountDown += (System.Int64 l) =>
                    {
                        if (OnAdditionFunctionRemainTimeChange != null)
                        {
                            OnAdditionFunctionRemainTimeChange(type, l);
                        }
                    };
                    co.OnCountDownFinish += () =>
                    {
                        Debug.Log("[CNBTimeLimitAdditionFunctionManager] : OnCountDownFinish type : " + type);

                        if (OnAdditionFunctionFinish != null)
                        {
                            OnAdditionFunctionFinish(type);
                        }
                    };
                    // Registered before starting, so later calls take the reuse branch instead of
                    // creating a second counter.
                    _countDownContainer.Add(type, co);
                    co.StartCountDown(remainSeconds);
                }

            }
        }

        /// <summary>
        /// Saves each running counter's remainder before stopping it, so
        /// StartAllAdditionFunctionCountDown can resume from the same value.
        /// </summary>
        public void StopAllAdditionFunctionCountDown()
        {
            StopAdditionFunctionCountDown(DoubleFunctionType.Coins);
            StopAdditionFunctionCountDown(DoubleFunctionType.FireSpeed);
            StopAdditionFunctionCountDown(DoubleFunctionType.MagnetForce);
        }

        public void StartAllAdditionFunctionCountDown()
        {
            StartAdditionFunctionCountDown(DoubleFunctionType.Coins);
            StartAdditionFunctionCountDown(DoubleFunctionType.FireSpeed);
            StartAdditionFunctionCountDown(DoubleFunctionType.MagnetForce);
        }

        private void StopAdditionFunctionCountDown(DoubleFunctionType type)
        {
            // Counters that have already reached zero are left alone, and their stored value is
            // not touched.
            if(_countDownContainer.ContainsKey(type) && _countDownContainer[type].GetRemainTime() > 0)
            {
                SetAdditionFunctionRemainTimeDisc(type, _countDownContainer[type].GetRemainTime());
                _countDownContainer[type].StopCountDown();
            }
        }
        private void StartAdditionFunctionCountDown(DoubleFunctionType type)
        {
            if(_countDownContainer.ContainsKey(type))
            {
                // With a counter present, this reads back that counter's own remaining time, so
                // the counter resumes where it was stopped.
                System.Int64 remainSeconds = CheckStorageAndDiscRemainTimes(type);
                _countDownContainer[type].StartCountDown(remainSeconds);
            }
            else
            {
                CheckCountDown(type);
            }
        }
        public System.Int64 AdditionFunctionRemainSeconds(DoubleFunctionType type)
        {
            return CheckStorageAndDiscRemainTimes(type);
        }
        /// <summary>
        /// Returns a multiplier of 2.0 while the boost has time left and 1.0 otherwise. Each type
        /// currently uses the same 2.0.
        /// </summary>
        public float AdditionFunctionValue(DoubleFunctionType type)
        {
            float addtValue = 1.0f;

            System.Int64 remainSeconds = AdditionFunctionRemainSeconds(type);
            if(remainSeconds > 0)
            {
                switch(type)
                {
                    case DoubleFunctionType.FireSpeed :
                        addtValue = 2.0f;
                        break;
                    case DoubleFunctionType.Coins :
                        addtValue = 2.0f;
                        break;
                    case DoubleFunctionType.MagnetForce :
                        addtValue = 2.0f;
                        break;
                }
            }

            return addtValue;
        }

        /// <summary>
        /// Returns the effect length in minutes, taken from the cache or from the switch. The
        /// switch result is cached on first use.
        /// </summary>
        private float AdditionFunctionEffectMaxMinutes(DoubleFunctionType type)
        {
            float maxMinutes = 0.0f;

            if (_maxDefaultRemianTime.ContainsKey(type))
            {
                maxMinutes = _maxDefaultRemianTime[type];
            }
            else
            {
                switch (type)
                {
                    case DoubleFunctionType.FireSpeed:
                        maxMinutes = 2.0f;
                        break;
                    case DoubleFunctionType.Coins:
                        maxMinutes = 2.0f;
                        break;
                    case DoubleFunctionType.MagnetForce:
                        maxMinutes = 2.0f;
                        break;
                }

                _maxDefaultRemianTime.Add(type, maxMinutes);
            }

            return maxMinutes;
        }

        /// <summary>
        /// The count is given in minutes. Example: 30 seconds left plus count 1.5 gives 30 + 90 =
        /// 120 seconds. With no time left, count 2 sets 120 seconds and raises the start event with
        /// 120. Fractions of a second are truncated by the cast. When needCountDown is false, the
        /// counter only has its remainder set and is not restarted, and listeners get one change
        /// event with the new total.
        /// </summary>
        public void AddAdditionFunctionTime(DoubleFunctionType type, float count, bool needCountDown = true)
        {
            System.Int64 remainSeconds = AdditionFunctionRemainSeconds(type);
            if(remainSeconds > 0)
            {
                System.Int64 add = (System.Int64)(remainSeconds + count * 60);
                SaveTimeToDiscAndRefreshCountDown(type, add, needCountDown);

                Debug.Log("[CNBTimeLimitAdditionFunctionManager] : add time " + AdditionFunctionRemainSeconds(type));
            }
            else
            {
                System.Int64 add = (System.Int64)(count * 60);
                SaveTimeToDiscAndRefreshCountDown(type, add, needCountDown);

                Debug.Log("[CNBTimeLimitAdditionFunctionManager] : set time " + AdditionFunctionRemainSeconds(type));

                if (OnAdditionFunctionStart != null)
                {
                    Debug.Log("[CNBTimeLimitAdditionFunctionManager] : OnAdditionFunctionStart type : " + type);

                    OnAdditionFunctionStart(type, (System.Int64)(count * 60));
                }
            }

            if (needCountDown)
            {
                // When a counter exists, SaveTimeToDiscAndRefreshCountDown has already started it,
                // and CheckCountDown starts it again with the same value. Otherwise this is where
                // the counter is created.
                CheckCountDown(type);
            }
            else
            {
                if (OnAdditionFunctionRemainTimeChange != null)
                {
                    OnAdditionFunctionRemainTimeChange(type, AdditionFunctionRemainSeconds(type));
                }
            }
        }

        /// <summary>
        /// Reading also writes: whenever a live counter exists, its remaining time overwrites the
        /// stored value before being returned.
        /// </summary>
        private System.Int64 CheckStorageAndDiscRemainTimes(DoubleFunctionType type)
        {
            System.Int64 remainSeconds = GetAdditionFunctionRemainTimeDisc(type);
            if(_countDownContainer.ContainsKey(type))
            {
                System.Int64 countRemain = _countDownContainer[type].GetRemainTime();
                SetAdditionFunctionRemainTimeDisc(type, countRemain);
                remainSeconds = countRemain;
            }

            return remainSeconds;
        }

        /// <summary>
        /// needFresh true restarts the counter from the given time, while false only sets its
        /// remainder. Without a counter, only storage changes.
        /// </summary>
        private void SaveTimeToDiscAndRefreshCountDown(DoubleFunctionType type, System.Int64 time, bool needFresh = true)
        {
            SetAdditionFunctionRemainTimeDisc(type, time);
            if(_countDownContainer.ContainsKey(type))
            {
                if(needFresh)
                {
                   _countDownContainer[type].StartCountDown(time);
                }
                else
                {
                    _countDownContainer[type].SetRemainTime(time);
                }
            }
        }


        /// <summary>
        /// Only going into the background is handled. Resuming deducts nothing, so offline time is
        /// subtracted only in Init.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if(pauseStatus)
            {
                ApplicationQuit();
            }
        }

        /// <summary>
        /// For each boost, the live remainder is flushed to storage first, then the time of leaving
        /// is stamped for the next Init.
        /// </summary>
        private void ApplicationQuit()
        {
            CheckStorageAndDiscRemainTimes(DoubleFunctionType.Coins);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.Coins, TimeUtils.GetCurrentUTSeconds());

            CheckStorageAndDiscRemainTimes(DoubleFunctionType.FireSpeed);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.FireSpeed, TimeUtils.GetCurrentUTSeconds());

            CheckStorageAndDiscRemainTimes(DoubleFunctionType.MagnetForce);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.MagnetForce, TimeUtils.GetCurrentUTSeconds());
        }

        private void OnDestroy()
        {
            ApplicationQuit();
        }

        private void SetAdditionFunctionRemainTimeDisc(DoubleFunctionType type, System.Int64 value)
        {
            SaveValue(UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_REMIAN_TIME + type, value.ToString());
        }
        private System.Int64 GetAdditionFunctionRemainTimeDisc(DoubleFunctionType type)
        {
            // An absent key parses as 0, meaning the boost is inactive.
            return System.Int64.Parse(GetValue<string>(UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_REMIAN_TIME + type, ((System.Int64)0).ToString()));
        }
        private void SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType type, System.Int64 value)
        {
            SaveValue(UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME + type, value.ToString());
        }

        private System.Int64 GetAdditionFunctionOfflineTimeDisc(DoubleFunctionType type)
        {
            // An absent key defaults to the current time, so the elapsed offline time comes out as
            // zero.
            return System.Int64.Parse(PlayerPrefs.GetString(UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME + type, TimeUtils.GetCurrentUTSeconds().ToString()));
        }


        /// <summary>
        /// Both helpers pass straight through to the CNBPrefsHelper singleton.
        /// </summary>
        private void SaveValue<T>(string key, T value)
        {
            Singleton<CNBPrefsHelper>.Instance.SaveValue(key, value);
        }
        private T GetValue<T>(string key, T defaultValue)
        {
            return Singleton<CNBPrefsHelper>.Instance.GetValue(key, defaultValue);
        }
    }
}
