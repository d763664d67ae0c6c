/*
 * Boots the game and reports loading progress. On Start it restores the remote config saved on
 * disk by an earlier session, initialises the data managers, starts a time sync and a user-data
 * request, and hands WillIntoMainScene to GameSetup as a callback. When that callback runs, it
 * loads the CNBTrashMan prefab. If login succeeded, it also writes the cached remote config back
 * to disk and re-initialises the managers that read it. It then preloads audio and fetches the
 * leaderboard. Each stage calls ChangeProgress, which adds to one shared field and broadcasts the
 * running total, and prefs are flushed to disk on pause and on quit.
 */
using CNBData;
using CNBDebug;
using CNBEventLgger;
using BelmeRix;
using CNBRank;
using ZalleZa;
using FennoTro;
using DG.Tweening;
using GiftClient;
using Gift.Utils;
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CNBRoot
{
    public class BelmeRixSetUp : MonoSingleton<BelmeRixSetUp>
    {
        private AsyncOperation async;
        /// <summary>
        /// Running loading fraction, only ever increased. Traced: Start adds 0.1 and the two server
        /// callbacks add 0.1 each, giving 0.4. WillIntoMainScene adds 0.1 + 0.2 + 0.2 + 0.1,
        /// bringing the total to 1.0.
        /// </summary>
        private float progressValue = 0.1f;
        private void Awake()
        {
            Input.multiTouchEnabled = false;
            Application.targetFrameRate = 60;
            // Both window managers get the same 1080x1920 portrait design resolution.
            WindowManager.SetDesignResolution(new Vector2(1080, 1920));
            WindowManagerV2.SetDesignResolution(new Vector2(1080, 1920));

        }

        /// <summary>
        /// Reads back the JSON that WillIntoMainScene saved after a successful login. Both strings
        /// must be non-empty, or the config cache is left untouched. Start calls this before the
        /// managers' Init, so they see the last saved config.
        /// </summary>
        void CheckDiskRemoteConfig()
        {
            string remoteConfigSwitch = CNBDataMananger.Instance.DiskRemoteConfigSwitch;
            string remoteConfigMisc = CNBDataMananger.Instance.DiskRemoteConfigMisc;
            if (!string.IsNullOrEmpty(remoteConfigSwitch) && !string.IsNullOrEmpty(remoteConfigMisc))
            {
                GiftRemoteConfig remoteConfig = new GiftRemoteConfig();
                remoteConfig.switchers_config = JsonMapper.ToObject<GiftSwitcherConfig>(remoteConfigSwitch);
                remoteConfig.misc_config = JsonMapper.ToObject<GiftMiscConfig>(remoteConfigMisc);
                GiftConfigCache.Instance.ReloadConfig(remoteConfig);
            }

        }
        /// <summary>
        /// Assigned to GameSetup.WillIntoMainScene in Start. The scene argument is not read here.
        /// </summary>
        private void WillIntoMainScene(string scene,bool loginSuccess)
        {
            Debug.Log("[BelmeRixSetUp] : WillIntoMainScene");
            GameObject prefab = AssetUtils.GetGame("CNBTrashMan");
            AssetUtils.AddViewByPrefab(prefab, gameObject);
            BelmeRixDataSetting.Init();
            ChangeProgress(0.1f);

            CNBIapStoreManager.Instance.InitIAP();
            GiftRemoteConfig remoteConfig = GiftConfigCache.Instance.RemoteConfig;
            // The config is persisted and the dependent managers re-initialised only when login
            // succeeded. Otherwise they keep the values restored from disk in Start. The disk
            // write and the OnGetRemoteConfig notification come before the manager inits.
            if (remoteConfig != null && loginSuccess==true)
            {
                string remoteConfigSwitch = JsonMapper.ToJson(remoteConfig.switchers_config);
                CNBDataMananger.Instance.DiskRemoteConfigSwitch = remoteConfigSwitch;
                string remoteConfigMisc = JsonMapper.ToJson(remoteConfig.misc_config);
                CNBDataMananger.Instance.DiskRemoteConfigMisc = remoteConfigMisc;
                NotificationCenter.DefaultCenter.PostNotification(this, "OnGetRemoteConfig");
                CNBDailyFunctionDataManager.Instance.InitRemoteConfig();
                CNBSubscribeVIPManager.Instance.InitRemoteConfig();
                CNBRankManager.Instance.InitRemoteConfig();
                CNBGlobalFunctionSwitchManager.Instance.Init();
                CNBSpinDataManager.Instance.Init();
                CNBDataMananger.Instance.Init();
                CNBTimeLimitAdditionFunctionManager.Instance.Init();
                // Video ads start only when the config carries a video section.
                if (remoteConfig.video_config != null) GiftVideoAds.GiftVideoAdsHelper.Instance.StartVideo(remoteConfig.video_config);
            }
            CNBXiCustionTrackHelper.Instance.PreTrackInit();
            ChangeProgress(0.2f);

            HQSound.PreloadSound("CNBButtonClickAudio");
            HQSound.PreloadSound("CNBCannonLevelUpAudio");
            HQSound.PreloadMusic("CNBGamingAudio");
            HQSound.PreloadSound("CNBGetCoinDiamondAudio");
            HQSound.PreloadMusic("CNBMainBgAudio");
            HQSound.PreloadSound("CNBLevelUpAudio");
            ChangeProgress(0.2f);
            // Success and failure both add the same 0.1, so progress still reaches its total when
            // the leaderboard fetch fails.
            CNBRankManager.Instance.FetchLeaderBoardInfo(onSuccess =>
            {
                CNBRankManager.Instance.CurUserRank = onSuccess.user_rank;
                ChangeProgress(0.1f);
            }, onFail =>
            {
                ChangeProgress(0.1f);
            });



        }


        /// <summary>
        /// Takes a delta, not an absolute value, and posts the accumulated total under the key
        /// "progress".
        /// </summary>
        private void ChangeProgress(float value)
        {
            progressValue += value;

            Hashtable hashtable = new Hashtable();
            hashtable.Add("progress", progressValue);
            NotificationCenter.DefaultCenter.PostNotification(this, "OnLoadingProgressChange", hashtable);
        }
        private void Start()
        {

            CNBUpdateDataHelper.UpdateGameDay();
            CheckDiskRemoteConfig();
            // Keeps this component's object alive across scene loads.
            DontDestroyOnLoad(this);
            GameSetup.StartSetup();
            CNBDebugController.ShowDebugView();
            GameSetup.WillIntoMainScene = WillIntoMainScene;
            CNBGlobalFunctionSwitchManager.Instance.Init();
            CNBUpgradeManager.Instance.Init();
            CNBSkinManager.Instance.Init();
            CNBSpinDataManager.Instance.Init();
            CNBDataMananger.Instance.Init();
            CNBTimeLimitAdditionFunctionManager.Instance.Init();
            CNBOfflineDataManager.Instance.Init();
            CNBDailyFunctionDataManager.Instance.Init();
            CNBSpriteLoadHelper.Init();
            ChangeProgress(0.1f);
            // On success, the server UTC time is passed to the daily and VIP managers before the
            // daily reward and task notifications are posted. On failure, only progress advances.
            Client.SyncTime(onSuccess => {
                CNBDailyFunctionDataManager.Instance.SetCurrentTime(onSuccess.utc_time);
                CNBSubscribeVIPManager.Instance.SetCurrentTime(onSuccess.utc_time);
                NotificationCenter.DefaultCenter.PostNotification(this, "ShowDailyReward");
                NotificationCenter.DefaultCenter.PostNotification(this, "ShowDailyTasks");
                ChangeProgress(0.1f);
            }, onFail => {
                ChangeProgress(0.1f);
            });
            Client.GetUserData(onSuccess => {
                // A null result skips the store index but still advances progress.
                if (onSuccess != null)
                {
                    CNBIapStoreManager.Instance.StoreUIParamIndex = onSuccess.store_ui_param_index;
                }
                ChangeProgress(0.1f);

            }, onFail => {
                ChangeProgress(0.1f);
            },true);
            CNBEventHelper.Instance.InitEvent();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Saves only when the app goes into the background, not when it resumes.
            if (pauseStatus == true)
            {
                CNBPrefsHelper.Instance.SaveToDisk();
            }


        }
        private void OnApplicationQuit()
        {
            CNBPrefsHelper.Instance.SaveToDisk();
        }

    }
}
