/*
 * Acts as the single entry point that configures shared event data and routes tracking calls to
 * the monetization, behavior and ad-SDK event handlers. ConfigCommonData must come first: until it
 * runs, every Track method is ignored. Its first call also starts the session clock, records the
 * init time, may track the launch events and creates the scheduler object that flushes the
 * handlers. The ad-SDK methods are further gated by SetAdInternalEventEnable and use the ad config
 * stored by ConfigAdConfig.
 */
using LitJson;
using UnityEngine;
using System;

namespace XiEventSystem
{
    public class XiEventTracker : Singleton<XiEventTracker>
    {
        /// <summary>
        /// Unscaled time at the first configuration. Until then it is 0, so session milliseconds
        /// count from app start.
        /// </summary>
        private static float mTimeSinceStart = 0f;

        private XiMonetizationEventHandler mMonetizationEventHandler;
        private XiBehaviorEventHandler mBehaviorEventHandler;
        private XiAdSDKInternalEventHandler mAdSDKInternalEventHandler;
        private XiEventBaseData mCommonData;
        private bool mIsFirstLaunch = false;
        private string mAdConfig;
        private bool mISAdInternalEventEnabled = false;

        /// <summary>
        /// Example: configured at unscaled 2.0 s and read at 12.5 s gives (12.5 - 2.0) * 1000 =
        /// 10500.
        /// </summary>
        public static long MiliSecondsSinceSession
        {
            get
            {
                return System.Convert.ToInt64((UnityEngine.Time.unscaledTime - mTimeSinceStart) * 1000);
            }
        }

        /// <summary>
        /// The handlers are built here, so each send controller restores its stored events before
        /// any configuration happens.
        /// </summary>
        public XiEventTracker()
        {
            mMonetizationEventHandler = new XiMonetizationEventHandler();
            mBehaviorEventHandler = new XiBehaviorEventHandler();
            mAdSDKInternalEventHandler = new XiAdSDKInternalEventHandler();
        }

        public XiEventBaseData CommonData { get { return mCommonData; } }

        /// <summary>
        /// Only the first call takes effect; later calls are ignored. The passed object is kept by
        /// reference, so session and init_time are written into the caller's object.
        /// </summary>
        public void ConfigCommonData(XiEventBaseData commonData)
        {
            if (this.mCommonData == null)
            {
                this.mCommonData = commonData;

                long timestampInSeconds = (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
                // The session id is customer_user_id, an underscore and Unix seconds, e.g.
                // "u1_1000" for user u1 at second 1000.
                mCommonData.session = string.Format("{0}_{1}", mCommonData.customer_user_id, timestampInSeconds);
                mCommonData.init_time = mGetInitTimeString();

                mTimeSinceStart = UnityEngine.Time.unscaledTime;

                // Without an advertising id, the launch events wait until ConfigAdvertiseId
                // supplies one.
                if(mCommonData.IsAdvertiseIDConfiged())
                {
                    mTrackAppSessionLaunchEvent();
                }

                mConfigEventsSendingScheduler();
            }
        }

        /// <summary>
        /// A first launch is detected by the absence of a stored init time; the time is then saved
        /// so that later launches reuse it.
        /// </summary>
        private string mGetInitTimeString()
        {
            string init_time_storage_key = "init_time";
            var timeString = UnityEngine.PlayerPrefs.GetString(init_time_storage_key, string.Empty);
            if(string.IsNullOrEmpty(timeString))
            {
                mIsFirstLaunch = true;
                timeString = DateTime.UtcNow.ToUniversalTime().ToString(XiEventBaseData.xi_event_date_time_format);
                PlayerPrefs.SetString(init_time_storage_key, timeString);
                PlayerPrefs.Save();
            }
            return timeString;
        }

        private void mConfigEventsSendingScheduler()
        {
            // This persistent GameObject hosts the coroutines that flush all three handlers.
            var schedulerObject = new GameObject("XiEventsSendingScheduler");
            var scheduler = schedulerObject.AddComponent<XiEventsSendingScheduler>();
            scheduler.MonetizationEventHandler = mMonetizationEventHandler;
            scheduler.BehaviorEventHandler = mBehaviorEventHandler;
            scheduler.AdSDKInternalEventHandler = mAdSDKInternalEventHandler;
            scheduler.Activate();
        }

        /// <summary>
        /// config user id
        /// </summary>
        /// <param name="userId">user id </param>
        public void ConfigUserId(string userId)
        {
            // Ignored until ConfigCommonData has run.
            if (this.mCommonData == null)
            {
                return;
            }
            else
            {
                this.mCommonData.user_id = userId;
            }
        }


        /// <summary>
        /// config user advertisement id
        /// </summary>
        public void ConfigAdvertiseId(string advertiseId)
        {
            if (this.mCommonData == null)
            {
                return;
            }
            else
            {
                // The launch events fire only when the id goes from empty to non-empty, so repeat
                // calls do not duplicate them.
                var isConfigedBefore = mCommonData.IsAdvertiseIDConfiged();
                mCommonData.SetAdvertiseId(advertiseId);

                if (!isConfigedBefore && mCommonData.IsAdvertiseIDConfiged())
                {
                    mTrackAppSessionLaunchEvent();
                }
            }
        }

        /// <summary>
        /// Non-positive values are ignored. The number is forwarded as the handler's record-count
        /// trigger.
        /// </summary>
        public void ConfigMonetizationEventsSendingInterval(int seconds)
        {
            if (seconds > 0)
            {
                mMonetizationEventHandler.ConfigSendingInterval(seconds);
            }
        }

        public void ConfigBehaviorEventsSendingInterval(int seconds)
        {
            if (seconds > 0)
            {
                mBehaviorEventHandler.ConfigSendingInterval(seconds);
            }
        }

        public void ConfigADSDKEventsSendingInterval(int seconds)
        {
            if (seconds > 0)
            {
                mAdSDKInternalEventHandler.ConfigSendingInterval(seconds);
            }
        }

        void mTrackAppSessionLaunchEvent()
        {
            if (mCheckConfig())
            {
                // The first-launch event is queued before the session launch event.
                if (mIsFirstLaunch)
                {
                    mMonetizationEventHandler.TrackAppFirstLaunchEvent();
                }
                mMonetizationEventHandler.TrackAppSessionLaunchEvent();
            }
        }

        public void TrackAdEvent(XiMonetizationEventEnum adEvent, XiEventAdPlatformEnum adPlatform, string placementKey, string placementId, string scenario = null)
        {
            if (mCheckConfig())
            {
                mMonetizationEventHandler.TrackAdEvent(adEvent, adPlatform, placementKey, placementId, scenario);
            }
        }

        public void TrackIAPEvent(XiMonetizationEventEnum adEvent, string productId, string productName, double price, string currencyCode, string receipt)
        {
            if (mCheckConfig())
            {
                mMonetizationEventHandler.TrackPurchaseEvent(adEvent, productName, productId, price, currencyCode, receipt);
            }
        }

        /// <summary>
        /// If a once-only key is given, the behavior handler checks it.
        /// </summary>
        public void TrackBehaviorEvent(XiBehaviorEventModel eventModel, string log_only_once_key = null)
        {
            if (mCheckConfig())
            {
                mBehaviorEventHandler.TrackBehaviorEvent(eventModel, log_only_once_key);
            }
        }

        /// <summary>
        /// Stored only for the SDK launch event. Set it before TrackAdSDKLaunchEvent, or that event
        /// carries null.
        /// </summary>
        public void ConfigAdConfig(string ad_config)
        {
            mAdConfig = ad_config;
        }

        public void ConfigSDKVersion(string version)
        {
            // Needs ConfigCommonData to run first; with no common data this line throws a
            // NullReferenceException.
            mCommonData.ad_sdk_version = version;
        }

        /// <summary>
        /// Off by default, so ad-SDK events are dropped until this is enabled.
        /// </summary>
        public void SetAdInternalEventEnable(bool enable)
        {
            mISAdInternalEventEnabled = enable;
        }

        /// <summary>
        /// This call also sets the handler's baseline for the ms_interval_since_sdk_launch of later
        /// ad-SDK events.
        /// </summary>
        public void TrackAdSDKLaunchEvent()
        {
            if (mCheckConfig() && mISAdInternalEventEnabled)
            {
                mAdSDKInternalEventHandler.TrackAdSDKLaunchEvent(mAdConfig);
            }
        }

        public void TrackAdSDKInternalEvent(XiEventAdSDKInternalEventEnum adEvent, XiAdFormatNameEnum ad_format, XiEventAdPlatformEnum ad_platform, string placement_key, string placement_id, string msg = null)
        {
            if (mCheckConfig() && mISAdInternalEventEnabled)
            {
                mAdSDKInternalEventHandler.TrackAdEvent(adEvent, ad_format, ad_platform, placement_key, placement_id, msg);
            }
        }

        public void TrackAdSDKInternalFillEvent(XiAdFormatNameEnum ad_format, XiEventAdPlatformEnum ad_platform, string placement_key, string placement_id, int fillCountSinceLaunch, int fillCountInPlatformSinceLaunch)
        {
            if (mCheckConfig() && mISAdInternalEventEnabled)
            {
                mAdSDKInternalEventHandler.TrackAdFillEvent(ad_format, ad_platform, placement_key, placement_id, fillCountSinceLaunch, fillCountInPlatformSinceLaunch);
            }
        }

        public void TrackAdSDKMediationEvent(XiEventAdSDKInternalEventEnum adEvent, XiAdFormatNameEnum ad_format)
        {
            if (mCheckConfig() && mISAdInternalEventEnabled)
            {
                mAdSDKInternalEventHandler.TrackMediationEvent(adEvent, ad_format);
            }
        }

        public void TrackAdSDKAdStatus(bool isReady, XiAdFormatNameEnum ad_format, string place = null, string top_ready_placement_id = null)
        {
            if (mCheckConfig() && mISAdInternalEventEnabled)
            {
                mAdSDKInternalEventHandler.TrackAdSDKAdStatus(isReady, ad_format, place, top_ready_placement_id);
            }
        }

        public void TrackTryPlay(XiAdFormatNameEnum ad_format, string place, string result)
        {
            if (mCheckConfig() && mISAdInternalEventEnabled)
            {
                mAdSDKInternalEventHandler.TrackTryPlay(ad_format, place, result);
            }
        }

        /// <summary>
        /// True once common data exists; every tracking entry point checks this.
        /// </summary>
        bool mCheckConfig()
        {
            if(mCommonData == null)
            {
                return false;
            }
            return true;
        }
    }
}
