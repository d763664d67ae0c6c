/*
 * Keeps the player's upgrade levels, game level, best score, tutorial flags and per-level fail
 * count in persistent storage through CNBPrefsHelper, one string key per value; only the coin
 * level is also cached in a field. Setters write at once, and GameLevel, BestScore and a
 * fire-speed upgrade also raise callbacks so listeners can refresh. UpgradeFunction turns an
 * upgrade choice into a level increment, while CurFireSpeed and CurFirePower ask CNBUpgradeManager
 * for the stats behind those levels. GetGamingCurFireSpeed and GetGamingCurFirePower then scale
 * those stats by the bonus of the cannon skin chosen by CNBDataMananger.CurrentCannonIDIndex, so
 * that index must be set before they are called.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using FennoTro;

namespace CNBData
{
    public class BelmeRixData : MonoSingleton<BelmeRixData>
    {

        #region static
        /// <summary>
        /// Storage keys: renaming any of them leaves existing saved values under the old name,
        /// where these properties no longer look.
        /// </summary>
        private const string UNITY_CNB_BEST_SCORE = "UNITY_CNB_RANK_BEST_SCORE";

        //游戏三个属性的等级
        private const string UNITY_CNB_SPEED_LEVEL = "UNITY_CNB_SPEED_LEVEL";     //速度


        private const string UNITY_CNB_POWER_LEVEL = "UNITY_CNB_POWER_LEVEL";     //power


        private const string UNITY_CNB_COIN_LEVEL = "UNITY_CNB_COIN_LEVEL";       //Coin


        private const string UNITY_CNB_OFFLINE_LEVEL = "UNITY_CNB_OFFLINE_LEVEL"; //offline

        private const string UNITY_CNB_GAME_LEVEL = "UNITY_CNB_GAME_LEVEL"; // 游戏等级

        private const string UNITY_CNB_CUR_LEVEL_PLAY_GAME_FAIL_TIMES = "UNITY_CNB_CUR_LEVEL_PLAY_GAME_FAIL_TIMES"; // 当前等级进入时。未消失球的次数

        //攻击次数引导
        private const string UNITY_CNB_GAME_GUIDE_TIMES = "UNITY_CNB_GAME_GUIDE_TIMES";
        //是否已经显示第一次升级引导
        private const string UNITY_CNB_HAS_UPGRADE_GUIDE = "UNITY_CNB_HAS_UPGRADE_GUIDE";
        //是否已经显示第一次抽奖引导
        private const string UNITY_CNB_HAS_SPIN_GUIDE = "UNITY_CNB_HAS_SPIN_GUIDE";
        //是否已经显示第一次cannon引导 
        private const string UNITY_CNB_HAS_CANNON_GUIDE = "UNITY_CNB_HAS_CANNON_GUIDE";

        private const int UNITY_CNB_DEFAULT_LEVEL = 1;



        #endregion

        #region cb
        /// <summary>
        /// Raised only by UpgradeFunction after a fire_speed upgrade has been saved, not when
        /// CurSpeedLevel is assigned directly.
        /// </summary>
        public Action OnFireSpeedChange;

        /// <summary>
        /// Raised by the GameLevel setter on every assignment, including one that repeats the
        /// current value.
        /// </summary>
        public Action OnGameLevelChange;

        /// <summary>
        /// Raised by the BestScore setter on every assignment; the setter does not compare against
        /// the old score, so callers decide whether a score is a new best.
        /// </summary>
        public Action OnHighScoreChange;

        #endregion

        #region counter


        /// <summary>
        /// -1 marks the cache as not loaded yet; the stored fallback is 1, so a loaded value is
        /// never mistaken for the unloaded mark.
        /// </summary>
        private int curCoinLevel = -1;
        #endregion

        #region public
        public List<CNBTimeLimitAdditionFunctionManager.DoubleFunctionType> doubleFunctionTypeList = new List<CNBTimeLimitAdditionFunctionManager.DoubleFunctionType>();
        #endregion

        #region property

        private void Awake()
        {
            // Registers this component as the shared instance when Unity wakes it; code that
            // reaches the singleton before this Awake runs cannot rely on this assignment.
            MonoSingleton<BelmeRixData>.instance = this;
        }


        /// <summary>
        /// 游戏等级
        /// </summary>
        public int GameLevel
        {
            get
            {
                return GetValue<int>(UNITY_CNB_GAME_LEVEL, 1);
            }
            set
            {
                SaveValue(UNITY_CNB_GAME_LEVEL, value);
                // The save comes before the callback, so a handler that reads GameLevel gets the
                // new level.
                if (OnGameLevelChange != null)
                {
                    OnGameLevelChange();
                }
            }
        }
        /// <summary>
        /// 当前等级进入时。未消失球的次数
        /// <summary>
        public int CurLevelPlayGameFailTimes
        {
            get
            {
                return GetValue<int>(UNITY_CNB_CUR_LEVEL_PLAY_GAME_FAIL_TIMES, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_CUR_LEVEL_PLAY_GAME_FAIL_TIMES, value);
            }
        }

        /// <summary>
        /// 攻击次数引导
        /// </summary>
        public int GameGuideTimes
        {
            get
            {
                return GetValue(UNITY_CNB_GAME_GUIDE_TIMES, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_GAME_GUIDE_TIMES, value);
            }
        }

        /// <summary>
        /// 是否已经显示第一次升级引导
        /// </summary>
        public bool HasShowUpGradeGuide
        {
            get
            {
                return GetValue(UNITY_CNB_HAS_UPGRADE_GUIDE, false);
            }
            set
            {
                SaveValue(UNITY_CNB_HAS_UPGRADE_GUIDE, value);
            }
        }

        /// <summary>
        /// 是否已经显示第一次抽奖引导
        /// </summary>
        public bool HasShowSpinGuide
        {
            get
            {
                return GetValue(UNITY_CNB_HAS_SPIN_GUIDE, false);
            }
            set
            {
                SaveValue(UNITY_CNB_HAS_SPIN_GUIDE, value);
            }
        }

        /// <summary>
        /// 是否已经显示第一次cannon引导
        /// </summary>
        public bool HasShowCannonGuide
        {
            get
            {
                return GetValue(UNITY_CNB_HAS_CANNON_GUIDE, false);
            }
            set
            {
                SaveValue(UNITY_CNB_HAS_CANNON_GUIDE, value);
            }
        }

        /// <summary>
        /// 当前的发射速度
        /// </summary>
        public float CurFireSpeed
        {
            get
            {
                // No setter: each read asks CNBUpgradeManager for the speed, so nothing is cached
                // here.
                return CNBUpgradeManager.Instance.CurSpeedProperty();
            }
        }

        /// <summary>
        /// 当前发射的力度
        /// </summary>
        public float CurFirePower
        {
            get
            {

                // This value is already multiplied by BaseBulletFirePower. GetGamingCurFirePower
                // does not multiply by it again.
                return CNBUpgradeManager.Instance.CurPowerProperty() * BelmeRix.BelmeRixDataSetting.BaseBulletFirePower;
            }
        }

        /// <summary>
        /// 速度的等级
        /// </summary>
        public int CurSpeedLevel
        {
            get
            {
                return GetValue<int>(UNITY_CNB_SPEED_LEVEL, 1);
            }
            set
            {
                SaveValue(UNITY_CNB_SPEED_LEVEL, value);
            }
        }

        /// <summary>
        /// powerLevel
        /// </summary>
        public int CurPowerLevel
        {
            get
            {
                return GetValue<int>(UNITY_CNB_POWER_LEVEL, 1);
            }
            set
            {
                SaveValue(UNITY_CNB_POWER_LEVEL, value);
            }
        }

        /// <summary>
        /// 硬币的等级
        /// </summary>
        public int CurCoinLevel
        {
            get
            {

                // Lazy load on the first read; after that, reads come from the field, and only the
                // setter below refreshes it.
                if (curCoinLevel == -1)
                {
                    curCoinLevel = GetValue<int>(UNITY_CNB_COIN_LEVEL, 1);

                }
                return curCoinLevel;
            }
            set
            {
                // Storage and the cached field are both updated here, keeping the lazy cache and
                // the saved level equal.
                SaveValue(UNITY_CNB_COIN_LEVEL, value);
                curCoinLevel = value;
            }
        }

        /// <summary>
        /// 离线的等级
        /// </summary>
        public int CurOfflineLevel
        {
            get
            {
                return GetValue<int>(UNITY_CNB_OFFLINE_LEVEL, 1);
            }
            set
            {
                SaveValue(UNITY_CNB_OFFLINE_LEVEL, value);
            }
        }


        /// <summary>
        /// 游戏历史最高值
        /// </summary>
        public int BestScore
        {
            get
            {
                return GetValue<int>(UNITY_CNB_BEST_SCORE, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_BEST_SCORE, value);
                if (OnHighScoreChange != null)
                {
                    OnHighScoreChange();
                }
            }
        }
        #endregion

        #region public api

        /// <summary>
        /// 根据升级方式，升级不同属性  
        /// </summary>
        /// <param name="statu">Statu.</param>
        public void UpgradeFunction(CNBUpgradeManager.GameUpgradeType statu)
        {
            // Each case increments through the property, so the new level is saved at once; a type
            // not listed here changes nothing.
            switch (statu)
            {
                case CNBUpgradeManager.GameUpgradeType.fire_speed:
                // The getter reads the stored level and the setter writes level + 1, e.g. 4
                // becomes 5, before the callback runs.
                CurSpeedLevel++;
                if (OnFireSpeedChange != null)
                {
                    OnFireSpeedChange();
                }
                break;
                case CNBUpgradeManager.GameUpgradeType.fire_power:
                CurPowerLevel++;
                break;
                case CNBUpgradeManager.GameUpgradeType.coins:
                // Reads the cached coin level, then the setter saves the incremented value and
                // updates the cache.
                CurCoinLevel++;
                break;
                case CNBUpgradeManager.GameUpgradeType.offline_earnings:
                CurOfflineLevel++;
                break;
            }
        }

        public float GetGamingCurFireSpeed()
        {
            // The cannon's FireSpeed is a percentage bonus: a base speed of 300 with a bonus of 10
            // gives 300 × 1.1 = 330.
            float speed = CurFireSpeed * (1 + CNBSkinManager.Instance.CannonConditionDic[CNBDataMananger.Instance.CurrentCannonIDIndex].FireSpeed * 0.01f);
            // Piecewise damping: up to 200 the speed is kept as is; from 200 to 410 each extra
            // point counts 2/3; from 410 to 700 it counts 1/3 on top of 340; above 700 it counts
            // 1/5 on top of 440. For example, 330 gives (130 / 3 × 2) + 200 ≈ 286.7.
            if (speed <= 200)
            {
                return speed;
            }
            else
            {
                if (speed <= 410)
                {
                    float speeds = (speed - 200) / 3 * 2;
                    return speeds + 200;
                }
                else
                {
                    if (speed <= 700)
                    {
                        float speeds = (speed - 410) / 3;
                        return speeds + 340;
                    }
                    else
                    {
                        float speeds = (speed - 700) / 5;
                        return speeds + 440;
                    }
                }
            }
        }
        public float GetGamingCurFirePower()
        {
            // Same percentage scaling as the speed, but with no damping: a power of 50 and a
            // cannon FirePower of 10 give 50 × 1.1 = 55.
            float power = CurFirePower * (1 + CNBSkinManager.Instance.CannonConditionDic[CNBDataMananger.Instance.CurrentCannonIDIndex].FirePower * 0.01f);
            return power;
        }
        #endregion

        #region private

        /// <summary>
        /// Every read and write in this class goes through these two helpers, so each property's
        /// fallback (1 for levels, 0 for counters and scores, false for guide flags) is what gets
        /// passed to CNBPrefsHelper.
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
    } //class end
}

//namespace end
