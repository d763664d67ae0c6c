/*
 * Events run up a chain. A platform manager (SSBaseRewardVideoManager) reports loads, starts and
 * closes to the mediation through IZFRewardVideoManager. The mediation reports readiness, starts
 * and finishes to the game's manager through IZFRewardVideoManagerDelegate. The game reaches an
 * IGiftVideoAdsManager through a builder and sets the will-play and did-finish handlers on it.
 */
using System.Collections.Generic;

namespace GiftVideoAds
{
    /// <summary>
    /// count stands for any platform when asking the mediation to play.
    /// </summary>
    public enum GiftVideoAdType { adcolony, count }

    public enum ZFRewardVideoStatus { NotReady, Ready }

    public delegate void GiftVideoStatusDidUpdateHandler(string placementKey, bool ready);
    /// <summary>
    /// error is null when the video starts; otherwise it says why it could not, and placementId can
    /// be null when nothing was ready to play.
    /// </summary>
    public delegate void GiftVideoWillPlayHandler(GiftVideoAdType platform, string placementId, string error);
    public delegate void GiftVideoDidFinishHandler(GiftVideoAdType platform, string placementId, bool receivedReward);

    public interface IGiftVideoAdsManagerBuilder
    {
        IGiftVideoAdsManager VideoManager();
    }

    public interface IGiftVideoAdsManager
    {
        void StartVideo(GiftVideoInitializationModel model);
        void PlayVideo(string place, string placementKey);
        bool IsVideoReady(string placementKey, string place = null, bool logEvent = false);
        void SetVideoWillPlayHandler(GiftVideoWillPlayHandler handler);
        void SetVideoDidFinishHandler(GiftVideoDidFinishHandler handler);
    }

    /// <summary>
    /// What the mediation reports to the game's video manager.
    /// </summary>
    public interface IZFRewardVideoManagerDelegate
    {
        /// <summary>
        /// Sent after each load, load failure and start, with Ready when at least one zone is
        /// loaded.
        /// </summary>
        void videoDidUpdateStatus(ZFRewardVideoStatus status);
        void videoWillStartPlayingWithPlatform(GiftVideoAdType platform, string placementId, string error);
        void videoDidFinishedWithPlatform(GiftVideoAdType platform, string placementId, bool receivedReward);
    }

    /// <summary>
    /// What a platform manager reports to the mediation.
    /// </summary>
    public interface IZFRewardVideoManager
    {
        void videoLoaded(GiftVideoAdType platform, string placementId);
        void videoDidLoadFailed(GiftVideoAdType platform, string placementId, string error);
        void videoWillStart(GiftVideoAdType platform, string placementId, string error);
        void videoDidImpression(GiftVideoAdType platform, string placementId);
        void videoDidClick(GiftVideoAdType platform, string placementId);
        void videoClosedWithReward(GiftVideoAdType platform, string placementId, bool receivedReward);
    }

    /// <summary>
    /// One ad platform as the mediation drives it.
    /// </summary>
    public interface SSBaseRewardVideoManager
    {
        /// <summary>
        /// Set before Init, so callbacks raised during start-up already have a receiver.
        /// </summary>
        IZFRewardVideoManager videoDelegate { get; set; }
        void Init(string appId, List<string> zoneIds, int request_window_slide);
        /// <summary>
        /// Checked before every Load; false makes the mediation skip that zone for now.
        /// </summary>
        bool CanLoad(string zoneId);
        void Load(string zoneId);
        void Play(string zoneId);
    }
}
