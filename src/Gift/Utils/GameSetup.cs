using System;
using GiftClient;
using UnityEngine;
using XiEventSystem;

namespace Gift.Utils
{
    /// <summary>
    /// Starts the session: logs in (user and remote config into their caches), then hands over to
    /// the main scene through WillIntoMainScene, which is called whether the login succeeded or not.
    /// </summary>
    public static class GameSetup
    {
        public const string MainScene = "CNB_Main";

        /// <summary>
        /// Set by the caller after StartSetup; the login answers on a later frame.
        /// </summary>
        public static Action<string, bool> WillIntoMainScene;

        public static void StartSetup()
        {
            EventLogger.Instance.AddEventLogger<IOSEventLogger>();
            EventLogger.Instance.AddEventLogger<UmengEventLogger>();
            UmengEventLogger.ConfigUmeng(Application.identifier);
            Client.Login(output => IntoMainScene(true), error => IntoMainScene(false));
        }

        private static void IntoMainScene(bool loginSuccess)
        {
            GiftUser user = GiftUserInfoCache.Instance.CurrentUser;
            XiEventTracker.Instance.ConfigCommonData(new XiEventBaseData
            {
                bundle_id = Application.identifier, app_name = Application.productName, app_version = Application.version,
                platform = Application.platform.ToString(), os_version = SystemInfo.operatingSystem, device_type = SystemInfo.deviceModel,
                wifi = Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork, android_id = SystemInfo.deviceUniqueIdentifier,
                user_id = user.user_id, customer_user_id = user.user_id, user_group = user.custom_group
            });
            if (WillIntoMainScene != null)
            {
                WillIntoMainScene(MainScene, loginSuccess);
            }
        }
    }
}
