/*
 * Pays coins for the time the app spends away. A UTC timestamp is saved to prefs when the app
 * pauses or is destroyed. On Init, and on resume, the elapsed time is turned into a tiered coin
 * amount held in _curOfflineCoins until CollectOfflineCoins clears it. On resume with coins
 * pending, the offline bonus window is queued, and it is opened at once only while the home view
 * has none of the listed overlays open.
 */
namespace CNBData
{
    using System;
    using UnityEngine;
    using FennoTro;
    using CNBRoot;
    using CNBWindow;

    public class CNBOfflineDataManager : MonoSingleton<CNBOfflineDataManager>
    {
        public const string UNITY_CNB_OFFLINE_TIME = "UNITY_CNB_OFFLINE_TIME";
        private int _curOfflineCoins;
        /// <summary>
        /// Absences of 70 seconds or less earn nothing and leave any uncollected amount as it was.
        /// </summary>
        private const int secondForOffline = 70;
        /// <summary>
        /// 7200 seconds, so at most 120 minutes are paid.
        /// </summary>
        private const int offlineEarningMaxTime = 7200;
        /// <summary>
        /// Per-minute rates for the first, second and third 30 minutes, and for every minute after
        /// that.
        /// </summary>
        private const int coinEachMinute1 = 8;
        private const int coinEachMinute2 = 5;
        private const int coinEachMinute3 = 2;
        private const int coinEachMinute4 = 1;

        public void Init()
        {
            this.CalculateOfflineCoins();
        }

        public bool HasOfflineCoins()
        {
            return (this._curOfflineCoins > 0);
        }

        public int OfflineCoins()
        {
            return this._curOfflineCoins;
        }

        public void CollectOfflineCoins()
        {
            this._curOfflineCoins = 0;
        }

        public void Offline()
        {
            Singleton<CNBPrefsHelper>.Instance.SaveValue<string>(UNITY_CNB_OFFLINE_TIME, TimeUtils.GetCurrentUTSeconds().ToString());
        }

        public Vector2 GetOfflineRewardMultiple()
        {
            int multiple = 2;
            if (Singleton<CNBGlobalFunctionSwitchManager>.Instance.OfflieMultipleRewardSwotch)
            {
                // With the switch on, the multiple rises by one every 5 levels from 2 at levels 1
                // to 5 and reaches the cap of 10 at level 41. The second component is always 2.
                multiple = ((MonoSingleton<BelmeRixData>.Instance.GameLevel - 1) / 5) + 2;
                multiple = (multiple <= 10) ? multiple : 10;
            }
            return new Vector2(multiple, 2f);
        }

        public static bool IsOnlyMainView()
        {
            // True only when the home view is open in the normal window and none of the store,
            // spin, reward, rank, unlock, setting or guide views listed are open in either window.
            if (((((Singleton<CNBNormalWindow>.Instance.CheckView("HomeView/CNBHomeView") && !Singleton<CNBTopWindow>.Instance.CheckView("CNBSettingView")) && (!Singleton<CNBTopWindow>.Instance.CheckView("CNBLeaveGameView") && !Singleton<CNBNormalWindow>.Instance.CheckView("StoreView/CNBStoreView"))) && (!Singleton<CNBNormalWindow>.Instance.CheckView("StoreView/CNBCannonStoreView") && !Singleton<CNBNormalWindow>.Instance.CheckView("CNBOfflineCoinView"))) && ((!Singleton<CNBNormalWindow>.Instance.CheckView("Spin/CNBSpinView") && !Singleton<CNBTopWindow>.Instance.CheckView("StoreView/CNBDiamondStoreView")) && (!Singleton<CNBNormalWindow>.Instance.CheckView("DailyReward/CNBDailyRewardView") && !Singleton<CNBNormalWindow>.Instance.CheckView("DailyTasks/CNBDailyTasksView")))) && (((!Singleton<CNBNormalWindow>.Instance.CheckView("Rank/CNBRankView") && !Singleton<CNBTopWindow>.Instance.CheckView("CNBSpinGuideView")) && (!Singleton<CNBTopWindow>.Instance.CheckView("Rank/CNBRankGuideView") && !Singleton<CNBTopWindow>.Instance.CheckView("CNBCannonGuideView"))) && (!Singleton<CNBTopWindow>.Instance.CheckView("CNBUpgradeGuideView") && !Singleton<CNBNormalWindow>.Instance.CheckView("CNBUnlockMapView"))))
            {
                return true;
            }
            return false;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                this.Offline();
            }
            else
            {
                // While the ad flag is set, resuming computes nothing and only clears the flag.
                // Coins left over from before can still trigger the window below.
                if (!Singleton<CNBADShowManager>.Instance.IsAdShowing)
                {
                    this.CalculateOfflineCoins();
                }
                else
                {
                    Singleton<CNBADShowManager>.Instance.IsAdShowing = false;
                }
                if (this.HasOfflineCoins())
                {
                    MonoSingleton<CNBMainViewWindowQueue>.Instance.EnQueue(WindowType.OfflineBonus);
                    if (IsOnlyMainView())
                    {
                        MonoSingleton<CNBMainViewWindowQueue>.Instance.OpenViewInQueue();
                    }
                }
            }
        }

        private void OnDestroy()
        {
            // Saving here lets the next launch's Init measure the time since this exit.
            this.Offline();
        }

        private void CalculateOfflineCoins()
        {
            long currentUTSeconds = TimeUtils.GetCurrentUTSeconds();
            // With no saved time the default is now, which gives 0 seconds and no coins.
            long offlineTime = long.Parse(PlayerPrefs.GetString(UNITY_CNB_OFFLINE_TIME, currentUTSeconds.ToString()));
            long offlineSeconds = currentUTSeconds - offlineTime;
            if (offlineSeconds > secondForOffline)
            {
                // Time is capped at 7200 s and converted to whole minutes, which are then split
                // into 30-minute tiers. For example, 6000 s gives 100 minutes: 30×8 + 30×5 + 30×2
                // + 10×1 = 460 coins before the upgrade multiplier. The 120-minute cap gives 480.
                int offlineMinutes = (int) (((offlineSeconds > offlineEarningMaxTime) ? offlineEarningMaxTime : offlineSeconds) / 60L);
                int minutes4 = 0;
                int minutes3 = 0;
                int minutes2 = 0;
                int minutes1 = 0;
                if (offlineMinutes > 90)
                {
                    minutes4 = offlineMinutes - 90;
                    minutes2 = minutes3 = minutes1 = 30;
                }
                else if (offlineMinutes > 60)
                {
                    minutes4 = 0;
                    minutes3 = offlineMinutes - 60;
                    minutes2 = minutes1 = 30;
                }
                else if (offlineMinutes > 30)
                {
                    minutes4 = minutes3 = 0;
                    minutes2 = offlineMinutes - 30;
                    minutes1 = 30;
                }
                else
                {
                    minutes1 = offlineMinutes;
                }
                this._curOfflineCoins = Convert.ToInt32(((((minutes1 * coinEachMinute1) + (minutes2 * coinEachMinute2)) + (minutes3 * coinEachMinute3)) + (minutes4 * coinEachMinute4)) * Singleton<CNBUpgradeManager>.Instance.CurOfflineProperty());
            }
        }
    }
}
