/*
 * Plain data classes with public fields describe a gift client's configuration: in-app purchase
 * entries, a tree of gameplay settings, a set of named switches and store UI lists. No type here
 * has methods, so all reading, checking and use of these values happens in whatever code fills and
 * consumes the objects. Nested classes group related settings under one parent field. Only two
 * fields carry initializers; every other field starts at its type default on a new object.
 */
using System;
using System.Collections.Generic;

namespace GiftClient
{
    /// <summary>
    /// One purchasable product entry, holding its identifiers as strings, a double price and
    /// integer reward counts; nothing here links reward_count, free_reward or the bonus strings to
    /// each other.
    /// </summary>
    public class GiftIAPInfo
    {
        public string product_id;

        public double price;

        public string tag;

        public int free_reward;

        public string sku;

        public string place;

        /// <summary>
        /// Initialized to "Consumable", so a newly constructed entry keeps that type until the data
        /// or code assigns another string.
        /// </summary>
        public string product_type = "Consumable";
        public string bonus_description;
        public string bonus_description_num;

        public int reward_count;

        /// <summary>
        /// Marked NonSerialized, so serializers that honor the attribute neither write nor read it,
        /// and it stays false after such a load.
        /// </summary>
        [NonSerialized]
        public bool local_data;
    }

    public class GiftMiscConfig
    {
        /// <summary>
        /// Defaults to 2 on a freshly constructed object.
        /// </summary>
        public int save_life_times = 2;

        public FreeUpgradeFunctionItemConfig free_upgrade_function_item_config;

        public SpinConfig spin_config;

        public DiamondCostConfig diamond_cost_config;

        public DailyQuestsConfig daily_quests_config;

        public DailyGiftConfig daily_gift_config;

        public SubscribeVipConfig subscribe_vip_config;

        public int force_show_reward_multiple;

        public TournamentConfig tournament_config;

        public int event_open_level;
        
        public int free_stars;
        public string feedback_email;
        public int ad_sdk_event_percentage;

        /// <summary>
        /// Spin settings split into a shared gate plus separate video and diamond variants, each a
        /// separate reference that stays null on a new object until assigned.
        /// </summary>
        public class SpinConfig
        {
            /// <summary>
            /// The shared level-and-game-day requirement, so spin unlocks on player level and game
            /// day.
            /// </summary>
            public EffectRequirementConfig effect_requirement;

            public VideoSpinConfig video_spin;

            public DiamondSpinConfig diamond_spin;

            public class DiamondSpinConfig
            {
                public int cost;
            }

            public class VideoSpinConfig
            {
                /// <summary>
                /// Kept as a double, so fractional cool-downs such as 0.5 hours can be expressed.
                /// </summary>
                public double cool_down_hours;

                public int max_storage_times;
            }
        }

        public class DailyQuestsConfig
        {
            public bool enable;

            public int level;

            public int game_day;
        }

        public class DailyGiftConfig
        {
            public bool enable;

            public int level;

            public int game_day;
        }

        /// <summary>
        /// Prices and discounts are stored as strings, so any arithmetic on them needs parsing
        /// first; each of the week, month and year periods has its own original-price and price-off
        /// string.
        /// </summary>
        public class SubscribeVipConfig
        {
            public bool enable;

            public bool discounting;

            public int each_game_revival_times;

            public int daily_revival_times;

            public int vip_reward_coin_count;

            public int vip_reward_diamond_count;

            public string vip_week_original_price;

            public string vip_month_original_price;

            public string vip_year_original_price;

            public string vip_week_price_off;

            public string vip_month_price_off;

            public string vip_year_price_off;
        }

        public class DiamondCostConfig
        {
            public int get_bonus_cost;

            public int offline_cost;

            public int continue_game_cost;
        }

        /// <summary>
        /// Two independent rule sets of the same shape, one held in nature and one in
        /// after_upgrade_use_coins_several_times.
        /// </summary>
        public class FreeUpgradeFunctionItemConfig
        {
            public SingleFreeUpgradeFunctionItemConfig nature;

            public SingleFreeUpgradeFunctionItemConfig after_upgrade_use_coins_several_times;
        }

        public class SingleFreeUpgradeFunctionItemConfig
        {
            public EffectRequirementConfig effect_requirement;

            public AppearConfig appear_config;

            public AppearWeightConfig appear_weight;

            /// <summary>
            /// Four relative weights as doubles; nothing here normalizes them, so they need not sum
            /// to 1.
            /// </summary>
            public class AppearWeightConfig
            {
                public double fire_spped;
                public double fire_power;
                public double coins;
                public double offline_earnings;
            }

            public class AppearConfig
            {
                public int max_times;

                public int intervalMinutes;
            }

            /// <summary>
            /// Nested inside SingleFreeUpgradeFunctionItemConfig, so code outside that class must
            /// name it through that class.
            /// </summary>
            public class EffectRequirementConfig
            {
                public int level;

                public int cur_day_play_games;
            }
        }

        public class TournamentConfig
        {
            public EffectRequirementRankConfig effect_requirement;

            public PermanentConfig permanent_config;

            public class EffectRequirementRankConfig
            {
                public int level;
            }

            public class PermanentConfig
            {
                public bool enable;

                public string event_id;
            }
        }
    }
    
    /// <summary>
    /// Every member is a separate GiftSingleSwitcher reference, so on a new object each switch is
    /// null until assigned.
    /// </summary>
    public class GiftSwitcherConfig   
     {
         public GiftSingleSwitcher show_video_icon_switcher;
         
         public GiftSingleSwitcher offline_no_ads_switcher;
         
         public GiftSingleSwitcher bonus_no_ads_switcher;
         
         public GiftSingleSwitcher spin_no_ads_switcher;
         
         public GiftSingleSwitcher upgrade_no_ads_switcher;
         
         public GiftSingleSwitcher relive_no_ads_switcher;
         
         public GiftSingleSwitcher daily_gift_unlimited_switcher;
         
         public GiftSingleSwitcher subscribe_vip_text_description_switcher;
         
         public GiftSingleSwitcher offline_multiple_reward_switcher;
         
         public GiftSingleSwitcher levelup_multiple_reward_switcher;
         
         public GiftSingleSwitcher gameover_multiple_reward_switcher;
         
         public GiftSingleSwitcher special_home;
         
         public GiftSingleSwitcher harmless_style;

         public GiftSingleSwitcher redeem;
         public GiftSingleSwitcher rank;
         public GiftSingleSwitcher restore;
         public GiftSingleSwitcher feedback; //客服
         public GiftSingleSwitcher reward_reminder;

         public GiftSingleSwitcher bgm;
         public GiftSingleSwitcher bomb_click;
         public GiftSingleSwitcher bomb_click_android_fakeios;
     }

    public class GiftUIParamsConfig
    {
        
        /// <summary>
        /// The outer list holds groups and each inner list holds entries, so one entry is reached
        /// by two indexes; each entry carries only an sku and a tag.
        /// </summary>
        public List<List<GiftStoreIapUIParams>> store_iap_list_diamond;
        
            
        public List<List<GiftStoreIapUIParams>> store_iap_list_coin;
        
    }

    public class GiftStoreIapUIParams
    {
        public string sku;
        
        public string tag;
    }
}
