/*
 * Keeps AdColony rewarded-video zones loaded and plays them. Configure collects the zone ids, the
 * Config calls set the app id, request window, retry interval and failure limit, and StartRequest
 * then starts the platform manager and fills the cache. A zone moves from loading to ready when it
 * loads, leaves loading when it fails, and leaves ready when it starts. The cache is refilled
 * after a failure's retry delay, after a failed start and after a close, and readiness and play
 * results go to managerDelegate.
 */
using System.Collections;
using System.Collections.Generic;
using GiftUnityAdsHelper;
using UnityEngine;

namespace GiftVideoAds
{
    /// <summary>
    /// The mediation: keeps the configured placements loaded, up to the cache count, and plays a
    /// loaded one. AdColony is the only platform with a manager here; callbacks for zones that
    /// were not configured (an interstitial's) are ignored.
    /// </summary>
    public class ZFRewardVideoManager : IZFRewardVideoManager
    {
        /// <summary>
        /// Called without a null check by PlayVideo and by the load, start and close callbacks, so
        /// it must be set before any of these run.
        /// </summary>
        public IZFRewardVideoManagerDelegate managerDelegate;

        private SSBaseRewardVideoManager adColony;
        private string adColonyAppId;
        private int requestWindowSlide, retryInterval, maxFailureCount, cacheCount;
        private List<string> zoneIds = new List<string>();
        /// <summary>
        /// A zone is in at most one of loadingZones and readyZones: RequestMore skips zones in
        /// either, and a load moves a zone from the first list to the second.
        /// </summary>
        private List<string> loadingZones = new List<string>();
        private List<string> readyZones = new List<string>();
        /// <summary>
        /// Failed loads in a row for each zone; a successful load clears the count.
        /// </summary>
        private Dictionary<string, int> failures = new Dictionary<string, int>();

        public void ConfigRequestWindownSlide(int slide) { requestWindowSlide = slide; }
        public void ConfigAdColonyAppId(string appId) { adColonyAppId = appId; }

        /// <summary>
        /// retryInterval is in seconds of real time; maxFailures is how many failed loads in a row
        /// make RequestMore skip a zone.
        /// </summary>
        public void ConfigAdColony(int failureRetryInterval, int maxFailures)
        {
            retryInterval = failureRetryInterval;
            maxFailureCount = maxFailures;
        }

        // The platforms below have no manager in this build, so their settings go nowhere.
        public void ConfigVungle(string appId) { }
        public void ConfigIronSource(string appId) { }
        public void ConfigAdMobAppId(string appId) { }
        public void ConfigAdMob(int failureRetryInterval, int maxFailures) { }
        public void ConfigApplovinSdkKey(string sdkKey) { }
        public void ConfigAppLovin(int failureRetryInterval, int maxFailures) { }
        public void ConfigFacebook(int failureRetryInterval, int maxFailures) { }
        public void ConfigUnityGameId(string gameId) { }
        public void ConfigUnity(int failureRetryInterval, int maxFailures) { }
        public void ConfigChartboostAppIdAndAppSignature(string appId, string appSignature) { }
        public void ConfigChartboost(int failureRetryInterval, int maxFailures) { }

        /// <summary>
        /// Keeps only adcolony placements and drops repeated zone ids, and repeated calls add to
        /// the list. Example: placements adcolony z1, vungle v1, adcolony z1 and adcolony z2 give
        /// zoneIds z1, z2.
        /// </summary>
        public void Configure(List<GiftVideoPlacementModel> placements, string placementKey)
        {
            foreach (GiftVideoPlacementModel placement in placements)
            {
                if (placement.platform == GiftVideoAdType.adcolony.ToString() && !zoneIds.Contains(placement.placementId))
                    zoneIds.Add(placement.placementId);
            }
        }

        /// <summary>
        /// Configure and the Config calls must come first, because Init receives the zone list, app
        /// id and request window here. The delegate is set before Init so callbacks from start-up
        /// reach this manager.
        /// </summary>
        public void StartRequest(int cacheCount)
        {
            this.cacheCount = cacheCount;
            adColony = SSAdColonyRewardVideoManager.Instance;
            adColony.videoDelegate = this;
            adColony.Init(adColonyAppId, zoneIds, requestWindowSlide);
            RequestMore();
        }

        public bool IsVideoReady(string place, bool logEvent)
        {
            return readyZones.Count > 0;
        }

        public void PlayVideo(GiftVideoAdType platform, string place)
        {
            if (readyZones.Count == 0)
            {
                DebugEventLogManager.AddLog(new DebugLogModel(platform.ToString(), null, AdLogStage.PlayFailed, "no video ready"));
                managerDelegate.videoWillStartPlayingWithPlatform(platform, null, "no video ready");
                return;
            }
            // The earliest loaded zone plays; it stays in readyZones until videoWillStart removes
            // it.
            adColony.Play(readyZones[0]);
        }

        // Zones loaded or loading count against the cache; a zone past its failure limit is skipped.
        private void RequestMore()
        {
            foreach (string zoneId in zoneIds)
            {
                int failed;
                // The cap is checked before each zone. With cacheCount 2 and zones a, b and c all
                // idle, a and b are requested and the loop returns at c; a cacheCount of 0
                // requests nothing.
                if (readyZones.Count + loadingZones.Count >= cacheCount) return;
                if (loadingZones.Contains(zoneId) || readyZones.Contains(zoneId) || !adColony.CanLoad(zoneId)) continue;
                // A zone at its limit stays skipped, since only a successful load clears its
                // count. With a limit of 3, the third failure in a row stops its requests.
                if (failures.TryGetValue(zoneId, out failed) && failed >= maxFailureCount) continue;
                // The zone is marked loading before Load, so a load result reported during the
                // call finds it and removes it.
                loadingZones.Add(zoneId);
                DebugEventLogManager.AddLog(new DebugLogModel(GiftVideoAdType.adcolony.ToString(), zoneId, AdLogStage.WillRequest, null));
                adColony.Load(zoneId);
                DebugEventLogManager.AddLog(new DebugLogModel(GiftVideoAdType.adcolony.ToString(), zoneId, AdLogStage.DidRequest, null));
            }
        }

        private IEnumerator RetryAfterFailure()
        {
            // WaitForSecondsRealtime ignores Time.timeScale, so a paused game does not delay the
            // retry. The retry refills every zone, not just the one that failed.
            yield return new WaitForSecondsRealtime(retryInterval);
            RequestMore();
        }

        private void UpdateStatus()
        {
            managerDelegate.videoDidUpdateStatus(readyZones.Count > 0 ? ZFRewardVideoStatus.Ready : ZFRewardVideoStatus.NotReady);
        }

        #region IZFRewardVideoManager implementation

        public void videoLoaded(GiftVideoAdType platform, string placementId)
        {
            if (!zoneIds.Contains(placementId)) return;
            DebugEventLogManager.AddLog(new DebugLogModel(platform.ToString(), placementId, AdLogStage.LoadOK, null));
            loadingZones.Remove(placementId);
            failures.Remove(placementId);
            if (!readyZones.Contains(placementId)) readyZones.Add(placementId);
            UpdateStatus();
        }

        public void videoDidLoadFailed(GiftVideoAdType platform, string placementId, string error)
        {
            if (!zoneIds.Contains(placementId)) return;
            DebugEventLogManager.AddLog(new DebugLogModel(platform.ToString(), placementId, AdLogStage.LoadFailed, error));
            loadingZones.Remove(placementId);
            int failed;
            // An absent zone leaves failed at 0, so the first failure stores 1.
            failures.TryGetValue(placementId, out failed);
            failures[placementId] = failed + 1;
            // This class is no MonoBehaviour, so the dispatcher's object runs the retry coroutine;
            // each failure starts its own coroutine.
            MonoSingleton<GiftUnityAdsMainThreadDispatcher>.Instance.StartCoroutine(RetryAfterFailure());
            UpdateStatus();
        }

        // A zone that starts playing, or cannot play, is no longer ready.
        public void videoWillStart(GiftVideoAdType platform, string placementId, string error)
        {
            if (!zoneIds.Contains(placementId)) return;
            DebugEventLogManager.AddLog(new DebugLogModel(platform.ToString(), placementId, error == null ? AdLogStage.PlayOK : AdLogStage.PlayFailed, error));
            readyZones.Remove(placementId);
            managerDelegate.videoWillStartPlayingWithPlatform(platform, placementId, error);
            UpdateStatus();
            // After a failed start the cache is refilled now; after a good start, it is refilled
            // only once the video closes.
            if (error != null) RequestMore();
        }

        public void videoDidImpression(GiftVideoAdType platform, string placementId)
        {
            if (zoneIds.Contains(placementId)) DebugEventLogManager.AddLog(new DebugLogModel(platform.ToString(), placementId, AdLogStage.Impression, null));
        }

        public void videoDidClick(GiftVideoAdType platform, string placementId) { }

        public void videoClosedWithReward(GiftVideoAdType platform, string placementId, bool receivedReward)
        {
            if (!zoneIds.Contains(placementId)) return;
            DebugLogModel close = new DebugLogModel(platform.ToString(), placementId, AdLogStage.Close, null);
            close.hasRewardAfterClosed = receivedReward;
            close.BulidLogString();
            DebugEventLogManager.AddLog(close);
            managerDelegate.videoDidFinishedWithPlatform(platform, placementId, receivedReward);
            RequestMore();
        }

        #endregion
    }
}
