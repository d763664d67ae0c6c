/*
 * Connects the shared ZFRewardVideoManager singleton to the IGiftVideoAdsManager interface. The
 * constructor makes this object the singleton's delegate. StartVideo passes the model's
 * per-network settings and its "global" placements to the singleton and then starts requests.
 * PlayVideo and IsVideoReady forward to the same singleton. Results come back through the delegate
 * methods, which queue the caller's handlers on GiftUnityAdsMainThreadDispatcher. Status observers
 * form a multicast delegate, while the will-play and did-finish slots each keep only the handler
 * set last.
 */
using GiftUnityAdsHelper;
using LitJson;

namespace GiftVideoAds
{
    public class GiftUnityVideoAdManager : IGiftVideoAdsManager, IZFRewardVideoManagerDelegate
    {
        /// <summary>
        /// Public and mutable; StartVideo reports whatever value it holds at the time of each call.
        /// </summary>
        public static string sdk_version = "1.1.5";

        /// <summary>
        /// Multicast: observers are combined with += and removed with -=, and the delegate is null
        /// when none are registered.
        /// </summary>
        private GiftVideoStatusDidUpdateHandler statusUpdatingHandlers;
        private GiftVideoWillPlayHandler videoWillPlayHandler;
        private GiftVideoDidFinishHandler videoDidFinishHandler;

        public GiftUnityVideoAdManager()
        {
            // Callbacks reach whichever manager last assigned itself here, either by construction
            // or by a PlayVideo call.
            GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.managerDelegate = this;
        }

        /// @description 初始化视频广告请求，建议在启动视频前调用，会自动请求，无需重新请求
        /// @param model 视频广告请求模型
        public void StartVideo(GiftVideoInitializationModel model)
        {
            Singleton<XiEventSystem.XiEventTracker>.Instance.ConfigSDKVersion(sdk_version);
            // The ad debug view shows the config as given, pretty printed.
            JsonWriter configWriter = new JsonWriter { PrettyPrint = true };
            JsonMapper.ToJson(model, configWriter);
            DebugEventLogController.ProvidePrettyPrintVideoConfigJson(configWriter.ToString());
            // When SDKs is null, no ad network is configured, but placements and requests still
            // proceed below.
            GiftVideoInitializationSDKModels sdks = model.SDKs;

            // The request window slide is set only when management_config is present; otherwise
            // the singleton keeps its own setting.
            if (model.management_config != null)
            {
                GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.ConfigRequestWindownSlide(model.management_config.request_window_slide);
            }

            // Each network is configured only if its section is non-null. Where both calls exist,
            // the app id or key goes first, followed by the retry interval and the maximum failure
            // count.
            if (sdks != null)
            {
                if (sdks.vungle != null)
                    GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.ConfigVungle(sdks.vungle.app_id);

                if (sdks.ironsource != null)
                    GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.ConfigIronSource(sdks.ironsource.app_id);

                if (sdks.admob != null)
                {
                    GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.ConfigAdMobAppId(sdks.admob.app_id);
                    GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.ConfigAdMob(sdks.admob.placement_id_failure_retry_interval, sdks.admob.placement_id_max_failure_count);
                }

                if (sdks.applovin != null)
                {
                    GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.ConfigApplovinSdkKey(sdks.applovin.app_id);
                    GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.ConfigAppLovin(sdks.applovin.placement_id_failure_retry_interval, sdks.applovin.placement_id_max_failure_count);
                }

                if (sdks.facebook != null)
                {
                    // Facebook gets only the retry settings; no app id is passed for it.
                    GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.ConfigFacebook(sdks.facebook.placement_id_failure_retry_interval, sdks.facebook.placement_id_max_failure_count);
                }

                if (sdks.unity != null)
                {
                    GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.ConfigUnityGameId(sdks.unity.app_id);
                    GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.ConfigUnity(sdks.unity.placement_id_failure_retry_interval, sdks.unity.placement_id_max_failure_count);
                }

                if (sdks.chartboost != null)
                {
                    // Chartboost takes two credentials: app_id as the app id and api_key as the
                    // signature.
                    GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.ConfigChartboostAppIdAndAppSignature(sdks.chartboost.app_id, sdks.chartboost.api_key);
                    GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.ConfigChartboost(sdks.chartboost.placement_id_failure_retry_interval, sdks.chartboost.placement_id_max_failure_count);
                }

                if (sdks.adcolony != null)
                {
                    GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.ConfigAdColonyAppId(sdks.adcolony.app_id);
                    GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.ConfigAdColony(sdks.adcolony.placement_id_failure_retry_interval, sdks.adcolony.placement_id_max_failure_count);
                }
            }

            // Only placements whose key is exactly "global" are passed on, and placementModels
            // must be non-null for FindAll. For example, placements keyed "global", "shop" and
            // "global" give a list of two.
            var placements = model.placementModels.FindAll(placement => placement.placementKey == "global");
            GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.Configure(placements, "global");

            // The default is 5 without management_config. With it, the configured global count is
            // used as is, so a value of 3 results in StartRequest(3).
            int cacheCount = 5;
            if (model.management_config != null)
            {
                cacheCount = model.management_config.placement_cache_count.global;
            }

            GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.StartRequest(cacheCount);
        }

        /// @description 启动一个视频广告，如果有成功状态下的视频广告
        /// @param place 视频播放位置，用于区分游戏不同画面
        /// @param placementKey 广告位,‘global’为全局
        public void PlayVideo(string place, string placementKey)
        {
            // Reassigning the delegate right before playback makes the play callbacks return to
            // this manager, even if another manager took the slot after construction.
            GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.managerDelegate = this;
            GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.PlayVideo(GiftVideoAdType.count, place);
        }

        /// @description 获取用于播放的视频广告，如果没有获取到已缓冲好的视频广告，返回 NO
        /// @param placementKey 广告位，‘global’为全局
        /// @param place 视频播放位置，用于区分游戏不同画面
        public bool IsVideoReady(string placementKey, string place = null, bool logEvent = false)
        {
            return GiftUnityAdsHelper.Singleton<ZFRewardVideoManager>.Instance.IsVideoReady(place, logEvent);
        }

        /// @description 添加视频广告缓存状态变更监听
        public void AddVideoStatusUpdatingObserver(GiftVideoStatusDidUpdateHandler handler)
        {
            // Standard delegate combining applies: adding the same handler twice invokes it twice,
            // and each removal takes away one occurrence.
            this.statusUpdatingHandlers += handler;
        }

        /// @description 移除视频广告缓存状态变更监听
        public void RemoveVideoStatusUpdatingObserver(GiftVideoStatusDidUpdateHandler handler)
        {
            this.statusUpdatingHandlers -= handler;
        }

        /// @description 设置视频广告即将播放监听
        public void SetVideoWillPlayHandler(GiftVideoWillPlayHandler handler)
        {
            // Replaces any earlier handler; passing null clears the slot.
            this.videoWillPlayHandler = handler;
        }

        /// @description 设置视频广告播放结束监听
        public void SetVideoDidFinishHandler(GiftVideoDidFinishHandler handler)
        {
            this.videoDidFinishHandler = handler;
        }

        #region IZFRewardVideoManagerDelegate implementation

        /// <summary>
        /// The outer check skips queueing when there are no observers. The inner check runs later
        /// on the dispatcher, because observers may have been removed in the meantime. Observers
        /// receive "global", with true only for Ready.
        /// </summary>
        public void videoDidUpdateStatus(ZFRewardVideoStatus status)
        {
            if (this.statusUpdatingHandlers != null)
            {
                MonoSingleton<GiftUnityAdsMainThreadDispatcher>.Instance.Enqueue(() =>
                {
                    if (this.statusUpdatingHandlers != null)
                    {
                        this.statusUpdatingHandlers.Invoke("global", status == ZFRewardVideoStatus.Ready);
                    }
                });
            }
        }

        /// <summary>
        /// Uses the same check, queue and recheck pattern as the status update; the closure
        /// captures platform, placementId and error.
        /// </summary>
        public void videoWillStartPlayingWithPlatform(GiftVideoAdType platform, string placementId, string error)
        {
            if (this.videoWillPlayHandler != null)
            {
                MonoSingleton<GiftUnityAdsMainThreadDispatcher>.Instance.Enqueue(() =>
                {
                    if (this.videoWillPlayHandler != null)
                    {
                        this.videoWillPlayHandler.Invoke(platform, placementId, error);
                    }
                });
            }
        }

        /// <summary>
        /// The receivedReward value is forwarded unchanged, and the handler is read again when the
        /// queued action runs.
        /// </summary>
        public void videoDidFinishedWithPlatform(GiftVideoAdType platform, string placementId, bool receivedReward)
        {
            if (this.videoDidFinishHandler != null)
            {
                MonoSingleton<GiftUnityAdsMainThreadDispatcher>.Instance.Enqueue(() =>
                {
                    if (this.videoDidFinishHandler != null)
                    {
                        this.videoDidFinishHandler.Invoke(platform, placementId, receivedReward);
                    }
                });
            }
        }
        #endregion
    }
}
