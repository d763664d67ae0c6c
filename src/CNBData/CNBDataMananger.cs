/*
 * Holds the player's account-wide data, persisted through CNBPrefsHelper under one key per value:
 * coins, diamonds, chosen skins, day and play counters, free-upgrade bookkeeping, and sound,
 * vibration, particle and ad settings. The setters for coins, diamonds, play count, game day,
 * blast balls and no-ads save first and then raise their callbacks. The skin getters check each
 * stored ID against CNBSkinManager's dictionaries and the VIP state, and write the default back
 * when the stored ID no longer fits. Init needs GiftConfigCache, CNBSkinManager and
 * CNBSubscribeVIPManager to be usable: it takes diamond costs from the remote config and seeds
 * CurrentCannonIDIndex, which BelmeRixData uses for cannon bonuses. NumberFormat shortens counts
 * for display.
 */
using System;
using UnityEngine;
using FennoTro;
using GiftClient;
namespace CNBData
{
    public class CNBDataMananger : Singleton<CNBDataMananger>
    {
        #region static
        private const string UNITY_CNB_DISK_REMOTE_CONFIG_SWITCH = "UNITY_CNB_DISK_REMOTE_CONFIG_SWITCH";
        private const string UNITY_CNB_DISK_REMOTE_CONFIG_MISC = "UNITY_CNB_DISK_REMOTE_CONFIG_MISC";
        //cannon & skin
        private const string UNITY_CNB_CURRENT_MAP_SKIN = "UNITY_CNB_CURRENT_MAP_SKIN";  // current map skinID.... 默认使用map 101
        private const string UNITY_CNB_CURRENT_CANNON_SKIN = "UNITY_CNB_CURRENT_CANNON_SKIN"; // currentcaonnSKin
        private const string UNITY_CNB_CURRENT_BULLET_SKIN = "UNITY_CNB_CURRENT_BULLET_SKIN"; // currentBulletSkin  暂隐藏子弹皮肤
        private const string UNITY_CNB_UNLOCK_SKIN = "UNITY_CNB_UNLOCK_SKIN"; // 解锁图片皮肤
        /// <summary>
        /// Fallback skin IDs that the map and cannon getters write back when the stored ID is
        /// invalid; the bullet ID is what CurrentBulletSkinID always returns.
        /// </summary>
        private const int UNITY_CNB_DEFAULT_MAP_SKIN_ID = 101;
        private const int UNITY_CNB_DEFAULT_CANNON_SKIN_ID = 201;
        private const int UNITY_CNB_DEFAULT_BULLET_SKIN_ID = 301;

        private const string UNITY_CNB_USER_COINS = "UNITY_CNB_USER_COINS";
        private const string UNITY_CNB_USER_DIAMONDS = "UNITY_CNB_USER_DIAMONDS";

        private const string UNITY_CNB_PLAY_GAMES = "UNITY_CNB_PLAY_GAMES";          //总次数
        private const string UNITY_CNB_GAME_DAY = "UNITY_CNB_GAME_DAY";                //游戏第几天
        private const string UNITY_CNB_REALLY_INSTALL_DAY = "UNITY_CNB_REALY_INSTALL_DAY"; //  真实安装第几天
        private const string UNITY_CNB_CUR_REALLY_DAY_ENTER_GAME_TIMES = "UNITY_CNB_CUR_REALY_DAY_ENTER_GAME_TIMES"; // 当前真实的天数进入游戏的次数
        private const string UNITY_CNB_BLAST_BALLS = "UNITY_CNB_BLAST_BALLS";        //炸掉球数
        private const string UNITY_CNB_CANNON_BULLET_PRICE = "UNITY_CNB_CANNON_BULLET_PRICE"; //炮弹价格的设置，初始100，每提高100%或者升级cannon之后，当前炸球量的1%

        private const string UNITY_CNB_IS_NO_ADS = "UNITY_CNB_IS_NO_ADS"; // 去广告
        private const string CNB_ENTER_MAIN_VIEW_TIMES = "CNB_ENTER_MAIN_VIEW_TIMES"; //记录次主页进入次数 -- 记录进入主页次数，在第1次进入主页后再显示开奖次数消失提示框
        //粒子特效
        private const string UNITY_CNB_SHOW_GAME_PARTICLE = "UNITY_CNB_SHOW_GAME_PARTICLE"; //是否开启粒子特效

        private const string UNITY_CNB_CANCEL_PLANE_GUIDE = "UNITY_CNB_CANCEL_PLANE_GUIDE"; //玩家是否已经点击了飞机

        #region settings

        public const string UNITY_CNB_VIBRATE_STATU = "UNITY_CNB_VIBRATE_STATU";

        public const string UNITY_CNB_SOUND_STATUS = "UNITY_CNB_SOUND_STATUS";

        public const string UNITY_CNB_MUSIC_STATUS = "UNITY_CNB_MUSIC_STATUS";

        public const string UNITY_CNB_FIRST_LOGIN = "UNITY_CNB_FIRST_LOGIN";

        public const string UNITY_CNB_HAS_SHOW_GUIDE = "UNITY_CNB_HAS_SHOW_GUIDE";


        /// <summary>
        /// These three keys are prefixes: the caller's type string is appended to them, so each
        /// type gets its own stored counter, time or last type.
        /// </summary>
        public const string UNITY_CNB_CUR_DAY_FREE_UPGRADE_TIMES = "UNITY_CNB_CUR_DAY_FREE_UPGRADE_TIMES";

        public const string UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TIME = "UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TIME";

        public const string UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TYPE = "UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TYPE";

        public const string UNITY_CNB_CUR_DAY_PLAY_GAMES = "UNITY_CNB_CUR_DAY_PLAY_GAMES";


        public const string UNITY_CNB_SHOW_PLANE_GUIDE = "UNITY_CNB_SHOW_PLANE_GUIDE";


        /// <summary>
        /// UI constants rather than storage keys: a color in hex text form and an image name.
        /// </summary>
        public const string UNITY_CNB_BUTTON_FALSE_COLOR = "#6b6b6bFF";

        public const string UNITY_CNB_BUTTON_FALSE_IMG = "update_btn_not_enough";

        #endregion

        #region IAP
        public const string NoAdIapSku = "cnb_no_ads_2.99";
        #endregion


        /// <summary>
        /// Diamond prices used when nothing better is known; Init replaces each one only when the
        /// remote config holds a positive value for it.
        /// </summary>
        public int bonusDiamondCost = 3;
        public int offlineDiamondCost = 3;
        public int continueDiamondCost = 3;
        #endregion

        #region cb
        public Action OnCoinChange;
        public Action OnDiamondChange;
        public Action OnPlayGamesChange;
        public Action OnGameDayChange;
        public Action OnBlastBallsChange;
        /// <summary>
        /// Receives the value that was just assigned, not the combined isNoAds result, so it can
        /// pass false even while a subscription keeps ads off.
        /// </summary>
        public Action<bool> OnNoAdStatuChange;
        #endregion

        #region counter
        /// <summary>
        /// Cannon skin id used while playing. BelmeRixData indexes CannonConditionDic with it, so it
        /// must hold a key of that dictionary. Init seeds it from the validated
        /// CurrentCannonSkinID, and the setter stores it without checking.
        /// </summary>
        public int CurrentCannonIDIndex;

        #endregion

        #region property 

        /// <summary>
        /// 金币属性
        /// </summary>
        public int Coin
        {
            get
            {
                return GetValue(UNITY_CNB_USER_COINS, 0);
            }
            set
            {
                // Saved before notifying, so OnCoinChange handlers that read Coin see the new
                // total; the same save-then-notify order is used by the other setters that raise
                // callbacks.
                SaveValue(UNITY_CNB_USER_COINS, value);
                if (OnCoinChange != null)
                {
                    OnCoinChange();
                }
            }
        }

        public int Diamond
        {
            get
            {
                return GetValue(UNITY_CNB_USER_DIAMONDS, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_USER_DIAMONDS, value);
                if (OnDiamondChange != null)
                {
                    OnDiamondChange();
                }
            }
        }

        /// <summary>
        /// 漏斗开关
        /// </summary>
        public string DiskRemoteConfigSwitch
        {
            get
            {
                return GetValue(UNITY_CNB_DISK_REMOTE_CONFIG_SWITCH, string.Empty);
            }
            set
            {
                SaveValue(UNITY_CNB_DISK_REMOTE_CONFIG_SWITCH, value);
            }
        }

        /// <summary>
        ///  漏斗其他
        /// <summary>
        public string DiskRemoteConfigMisc
        {
            get
            {
                return GetValue(UNITY_CNB_DISK_REMOTE_CONFIG_MISC, string.Empty);
            }
            set
            {
                SaveValue(UNITY_CNB_DISK_REMOTE_CONFIG_MISC, value);
            }
        }

        /// <summary>
        /// 当前炮弹价格
        /// </summary>
        public int CurrentBulletPrice
        {
            get
            {
                return GetValue(UNITY_CNB_CANNON_BULLET_PRICE, 100);
            }
            set
            {
                SaveValue(UNITY_CNB_CANNON_BULLET_PRICE, value);
            }
        }


        /// <summary>
        /// 用户当前的地图ID,  唯一值 map 作为大索引 cannon 大索引
        /// </summary>
        public int CurrentMapSkinID
        {
            get
            {
                // Self-correcting read: if the stored map ID is not a key of MapConditionDic (for
                // example, a stored 105 that is not in the table), the default 101 is saved over
                // it and returned.
                var id = GetValue(UNITY_CNB_CURRENT_MAP_SKIN, UNITY_CNB_DEFAULT_MAP_SKIN_ID);
                if (!CNBSkinManager.Instance.MapConditionDic.ContainsKey(id))
                {
                    SaveValue(UNITY_CNB_CURRENT_MAP_SKIN, UNITY_CNB_DEFAULT_MAP_SKIN_ID);
                    return UNITY_CNB_DEFAULT_MAP_SKIN_ID;
                }
                else
                {
                    return id;
                }
            }
            // The setter stores any ID without checking; an unknown one is replaced by the default
            // on the next read.
            set
            {
                SaveValue(UNITY_CNB_CURRENT_MAP_SKIN, value);
            }
        }

        /// <summary>
        /// 用户当前的炮台皮肤ID
        /// </summary>
        public int CurrentCannonSkinID
        {
            get
            {
                var id = GetValue(UNITY_CNB_CURRENT_CANNON_SKIN, UNITY_CNB_DEFAULT_CANNON_SKIN_ID);
                // Falls back to 201 in either of two cases: the stored cannon is the VIP cannon
                // and there is no active subscription, or the ID is not in CannonConditionDic. The
                // reset writes only to storage and leaves CurrentCannonIDIndex as it was.
                if ((id == CNBSubscribeVIPManager.Instance.VipCannonID && !CNBSubscribeVIPManager.Instance.IsSubscribing) || !CNBSkinManager.Instance.CannonConditionDic.ContainsKey(id))
                {
                    SaveValue(UNITY_CNB_CURRENT_CANNON_SKIN, UNITY_CNB_DEFAULT_CANNON_SKIN_ID);
                    return UNITY_CNB_DEFAULT_CANNON_SKIN_ID;
                }
                else
                {
                    return id;
                }
            }
            set
            {

                // Updates the in-game index as well as storage, so BelmeRixData's bonus lookups
                // switch to the new cannon at once.
                CurrentCannonIDIndex = value;
                SaveValue(UNITY_CNB_CURRENT_CANNON_SKIN, value);
            }
        }

        /// <summary>
        /// 用户当前的子弹皮肤ID
        /// </summary>
        public int CurrentBulletSkinID
        {
            get
            {
                // The stored bullet skin is not read back: the getter always returns 301, whatever
                // the setter saved.
                return UNITY_CNB_DEFAULT_BULLET_SKIN_ID;
            }
            set
            {
                SaveValue(UNITY_CNB_CURRENT_BULLET_SKIN, value);
            }
        }

        /// <summary>
        /// 当前日用户免费升级的次数
        /// </summary>
        public int GetCurDayFreeUpgradeTimes(string type)
        {
            // For example, type "x" reads the counter stored under the key
            // UNITY_CNB_CUR_DAY_FREE_UPGRADE_TIMESx, with 0 as the fallback.
            return GetValue(UNITY_CNB_CUR_DAY_FREE_UPGRADE_TIMES + type, 0);
        }

        /// <summary>
        /// 设置当前日用户免费升级的次数
        /// </summary>
        public void SetCurDayFreeUpgradeTimes(string type, int value)
        {
            SaveValue(UNITY_CNB_CUR_DAY_FREE_UPGRADE_TIMES + type, value);
        }

        /// <summary>
        /// 设置 当前依赖最后出现的时间
        /// </summary>        
        public void SetFreeUpgradeAppearLastTime(string type, long value)
        {
            // The long is saved as text, and GetFreeUpgradeAppearLastTime parses it back.
            SaveValue(UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TIME + type, value.ToString());
        }

        /// <summary>
        /// 获取 当前依赖最后出现的时间
        /// </summary>        
        public long GetFreeUpgradeAppearLastTime(string type)
        {
            // Reads straight from PlayerPrefs instead of going through CNBPrefsHelper; "0" yields
            // 0 when no entry exists, and long.Parse throws FormatException on text that is not a
            // whole number.
            return long.Parse(PlayerPrefs.GetString(UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TIME + type, "0"));
        }

        public void SetFreeUpgradeAppearLastType(string type, string value)
        {
            SaveValue(UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TYPE + type, value);
        }

        public string GetFreeUpgradeAppearLastType(string type)
        {
            return GetValue(UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TYPE + type, string.Empty);
        }

        /// <summary>
        /// 当日的播放次数
        /// </summary>
        public int CurDayPlayGames
        {
            get
            {
                return GetValue(UNITY_CNB_CUR_DAY_PLAY_GAMES, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_CUR_DAY_PLAY_GAMES, value);
            }
        }

        /// <summary>
        /// 用户播放次数
        /// </summary>
        public int PlayGames
        {
            get
            {
                return GetValue(UNITY_CNB_PLAY_GAMES, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_PLAY_GAMES, value);
                if (OnPlayGamesChange != null)
                {
                    OnPlayGamesChange();
                }
            }
        }

        /// <summary>
        /// 游戏第几天
        /// </summary>
        public int GameDay
        {
            get
            {
                // Day counting starts at 1, not 0; ReallyInstallDay and CurReallyDayEnterGameTimes
                // use the same fallback.
                return GetValue(UNITY_CNB_GAME_DAY, 1);
            }
            set
            {
                SaveValue(UNITY_CNB_GAME_DAY, value);
                if (OnGameDayChange != null)
                {
                    OnGameDayChange();
                }
            }
        }

        /// <summary>
        /// 真实的安装的第几天
        /// </summary>
        public int ReallyInstallDay
        {
            get
            {
                return GetValue(UNITY_CNB_REALLY_INSTALL_DAY, 1);
            }
            set
            {
                SaveValue(UNITY_CNB_REALLY_INSTALL_DAY, value);
            }
        }

        /// <summary>
        /// 当前真实天数进入游戏次数
        /// </summary>
        public int CurReallyDayEnterGameTimes
        {
            get
            {
                return GetValue(UNITY_CNB_CUR_REALLY_DAY_ENTER_GAME_TIMES, 1);
            }
            set
            {
                SaveValue(UNITY_CNB_CUR_REALLY_DAY_ENTER_GAME_TIMES, value);
            }
        }

        /// <summary>
        /// 炸掉球数量
        /// <summary>
        public int BlastBalls
        {
            get
            {
                return GetValue(UNITY_CNB_BLAST_BALLS, 0);
            }
            set
            {
                SaveValue(UNITY_CNB_BLAST_BALLS, value);
                if (OnBlastBallsChange != null)
                {
                    OnBlastBallsChange();
                }
            }
        }

        /// <summary>
        /// 已解锁的皮肤
        /// </summary>
        public string UnlockedSkin
        {
            get
            {
                return GetValue(UNITY_CNB_UNLOCK_SKIN, string.Empty);
            }
            set
            {
                SaveValue(UNITY_CNB_UNLOCK_SKIN, value);
            }
        }


        /// <summary>
        /// 震动开关
        /// </summary>
        public bool VibrateStatu
        {
            get
            {
                // Vibration is on by default, as are sound, music and particles below.
                bool v = true;
                return GetValue(UNITY_CNB_VIBRATE_STATU, v);
            }
            set
            {
                SaveValue(UNITY_CNB_VIBRATE_STATU, value);
            }
        }

        /// <summary>
        /// 音效开关
        /// </summary>
        public bool SoundStatus
        {
            get
            {
                return GetValue(UNITY_CNB_SOUND_STATUS, true);
            }
            set
            {
                SaveValue(UNITY_CNB_SOUND_STATUS, value);
            }
        }

        /// <summary>
        /// 背景音乐开关
        /// </summary>
        public bool MusicStatus
        {
            get
            {
                return GetValue(UNITY_CNB_MUSIC_STATUS, true);
            }
            set
            {
                SaveValue(UNITY_CNB_MUSIC_STATUS, value);
            }
        }

        /// <summary>
        /// 是否首次登录
        /// </summary>
        public bool FirstLogin
        {
            get
            {
                return GetValue(UNITY_CNB_FIRST_LOGIN, true);
            }
            set
            {
                SaveValue(UNITY_CNB_FIRST_LOGIN, value);
            }
        }

        /// <summary>
        /// 是否已经显示引导
        /// </summary>
        public bool HasShowGuide
        {
            get
            {
                return GetValue(UNITY_CNB_HAS_SHOW_GUIDE, false);
            }
            set
            {
                SaveValue(UNITY_CNB_HAS_SHOW_GUIDE, value);
            }
        }

        public bool isNoAds
        {
            get
            {
                // True while a VIP subscription is active, whatever flag is stored, so setting
                // false here does not bring ads back for subscribers.
                return CNBSubscribeVIPManager.Instance.IsSubscribing || GetValue(UNITY_CNB_IS_NO_ADS, false);
            }
            set
            {
                // Only the stored purchase flag changes; the subscription half of the getter is
                // untouched.
                SaveValue(UNITY_CNB_IS_NO_ADS, value);
                if (OnNoAdStatuChange != null)
                {
                    OnNoAdStatuChange(value);
                }
            }
        }

        /// <summary>
        /// 开启粒子模式
        /// </summary>
        public bool ShowGameParticle
        {
            get
            {
                return GetValue(UNITY_CNB_SHOW_GAME_PARTICLE, true);
            }
            set
            {
                SaveValue(UNITY_CNB_SHOW_GAME_PARTICLE, value);
            }
        }

        /// <summary>
        /// 进入主页面次数统计
        /// </summary>
        public int EnterMainViewTimes
        {
            get
            {
                return GetValue(CNB_ENTER_MAIN_VIEW_TIMES, 0);
            }
            set
            {
                SaveValue(CNB_ENTER_MAIN_VIEW_TIMES, value);
            }
        }

        /// <summary>
        /// 是否已经显示飞机提示
        /// </summary>
        /// <value><c>true</c> if show plane guide; otherwise, <c>false</c>.</value>
        public bool ShowPlaneGuide
        {
            get
            {
                return GetValue(UNITY_CNB_SHOW_PLANE_GUIDE, false);
            }
            set
            {
                SaveValue(UNITY_CNB_SHOW_PLANE_GUIDE, value);
            }
        }

        /// <summary>
        /// 用户是否已经点击飞机
        /// </summary>
        /// <value><c>true</c> if show plane guide; otherwise, <c>false</c>.</value>
        public bool CancelPlaneGuide
        {
            get
            {
                return GetValue(UNITY_CNB_CANCEL_PLANE_GUIDE, false);
            }
            set
            {
                SaveValue(UNITY_CNB_CANCEL_PLANE_GUIDE, value);
            }
        }

        #endregion

        #region public api

        public void Init()
        {
            // With no remote config, the three diamond costs keep their current values.
            var config = Singleton<GiftConfigCache>.Instance.RemoteConfig;
            if (config != null)
            {
                var dcc = config.misc_config.diamond_cost_config;
                if (dcc != null)
                {
                    var offlineCost = dcc.offline_cost;
                    // Zero or negative remote costs are ignored, so a missing or bad entry keeps
                    // the default of 3.
                    if (offlineCost > 0)
                    {
                        offlineDiamondCost = offlineCost;
                    }

                    var bonusCost = dcc.get_bonus_cost;
                    if (bonusCost > 0)
                    {
                        bonusDiamondCost = bonusCost;
                    }

                    var continueCost = dcc.continue_game_cost;
                    if (continueCost > 0)
                    {
                        continueDiamondCost = continueCost;
                    }
                }
            }
            // Seeded from the validated getter, so after Init the index is a key of
            // CannonConditionDic, or the default 201.
            CurrentCannonIDIndex = CurrentCannonSkinID;
        }
        /// <summary>
        /// 数字显示
        /// </summary>
        /// <returns>The format.</returns>
        /// <param name="num">Number.</param>
        public string NumberFormat(int num, bool isShowFour = false)
        {
            // Short mode: millions and thousands are cut down (truncated, not rounded), e.g.
            // 2,500,000 gives "2M", 56,789 gives "56K" and 456 stays "456".
            if (isShowFour)
            {
                if (num > 999999)
                {
                    int nums = num / 1000000;

                    // The "0,0" format always shows at least two digits, so single digits take
                    // plain ToString to avoid "05M"; larger values get culture group separators,
                    // e.g. 12345 becomes "12,345".
                    if (nums > 9)
                    {
                        return String.Format("{0:0,0}", nums) + 'M';
                    }
                    else
                    {
                        return nums.ToString() + 'M';
                    }
                }
                else if (num > 999)
                {
                    int nums = num / 1000;

                    if (nums > 9)
                    {
                        return String.Format("{0:0,0}", nums) + 'K';
                    }
                    else
                    {
                        return nums.ToString() + 'K';
                    }
                }
                else
                {
                    if (num > 9)
                    {
                        return String.Format("{0:0,0}", num);
                    }
                    else
                    {
                        return num.ToString();
                    }
                }
            }

            // Long mode keeps more digits: 1,500,000,000 gives "1,500M", 250,000 gives "250K",
            // 45,678 stays "45,678". Negative numbers fail every "greater than" test and fall
            // through to plain ToString, e.g. "-1500".
            if (num > 999999999)
            {
                return String.Format("{0:0,0}", num / 1000000) + 'M';
            }
            else if (num > 99999)
            {
                return String.Format("{0:0,0}", num / 1000) + 'K';
            }
            else
            {
                if (num > 9)
                {
                    return String.Format("{0:0,0}", num);
                }
                else
                {
                    return num.ToString();
                }
            }
        }
        #endregion


        #region private

        /// <summary>
        /// Same delegation to CNBPrefsHelper as in BelmeRixData; every property in this class
        /// except GetFreeUpgradeAppearLastTime reads and writes through these two methods.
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
