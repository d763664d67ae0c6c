using System.Collections.Generic;

namespace GiftClient
{
    /// <summary>
    /// The settings the server hands out at login. Ads and bonus blocks start empty, since a copy
    /// restored from disk carries only the switchers and misc blocks.
    /// </summary>
    public class GiftRemoteConfig
    {
        public GiftSwitcherConfig switchers_config;
        public GiftMiscConfig misc_config;
        public GiftIAPConfig iap_config;
        public GiftUIParamsConfig ui_params_config;
        public GiftAdsDisplayConfig ads_display_config = new GiftAdsDisplayConfig();
        public GiftBonusConfig bonus_config = new GiftBonusConfig();
        public GiftVideoAds.GiftVideoInitializationModel video_config;
    }

    public class GiftIAPConfig
    {
        public List<GiftIAPInfo> iap_list;
    }

    public class GiftSingleSwitcher
    {
        public bool enable;
    }

    public class GiftAdsDisplayConfig
    {
        public GiftAdDisplayPlaceConfig after_game_over;
        public GiftAdDisplayPlaceConfig after_upgrade;
    }

    public class GiftAdDisplayPlaceConfig
    {
        public EffectRequirementConfig effect_requirement;
        public string placement_id;
    }

    /// <summary>
    /// Player level and game day from which a feature is on.
    /// </summary>
    public class EffectRequirementConfig
    {
        public int level;
        public int day;
    }

    public class GiftBonusConfig
    {
        public LikeBonusConfig like_bonus;

        public class LikeBonusConfig
        {
            public bool enable;
            public EffectRequirementConfig effect_requirement;
            public int reward;
        }
    }
}
