using System.Collections.Generic;

namespace GiftVideoAds
{
    /// <summary>
    /// The remote config's video block: SDK settings, request management and the placements.
    /// </summary>
    public class GiftVideoInitializationModel
    {
        public GiftVideoInitializationSDKModels SDKs;
        public GiftVideoManagementConfig management_config;
        public List<GiftVideoPlacementModel> placementModels;
    }

    public class GiftVideoInitializationSDKModels
    {
        public GiftVideoSDKModel vungle, ironsource, admob, applovin, facebook, unity, chartboost, adcolony;
    }

    public class GiftVideoSDKModel
    {
        public string app_id;
        public string api_key;
        /// <summary>
        /// Seconds before a failed placement is requested again.
        /// </summary>
        public int placement_id_failure_retry_interval;
        public int placement_id_max_failure_count;
    }

    public class GiftVideoManagementConfig
    {
        public int request_window_slide;
        public GiftVideoPlacementCacheCount placement_cache_count;
    }

    public class GiftVideoPlacementCacheCount
    {
        public int global;
    }

    /// <summary>
    /// platform is a GiftVideoAdType name; placementId is the platform's zone id.
    /// </summary>
    public class GiftVideoPlacementModel
    {
        public string placementKey;
        public string platform;
        public string placementId;
    }
}
