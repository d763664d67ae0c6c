/*
 * Holds read-only feature switches for reward doubling, unlimited daily gifts, video icons,
 * ad-free video rewards and the VIP text description. Init first sets every switch to a built-in
 * default and then, for each switch the remote config from GiftConfigCache provides, takes that
 * switch's enable flag. The values change only when Init runs, so until the first call every
 * switch reads false, and a later call picks up a newer remote config.
 */
namespace CNBData
{
    public class CNBGlobalFunctionSwitchManager : Singleton<CNBGlobalFunctionSwitchManager>
    {
        #region properties

        /// <summary>
        /// 是否打开离开收益翻倍
        /// </summary>
        public bool OfflieMultipleRewardSwotch { get; private set; }

        /// <summary>
        /// 是否打开结束收益翻倍
        /// </summary>
        public bool GameOverMultipleRewardSwotch { get; private set; }

        /// <summary>
        /// 是否打开升级收益翻倍
        /// </summary>
        public bool LevelUpMultipleRewardSwotch { get; private set; }
        /// <summary>
        /// 是否打开领取Gift无限制
        /// </summary>
        public bool DailyGiftUnlimitedSwitcher { get; private set; }
        /// <summary>
        /// gift视频领取icon
        /// </summary>
        public bool ShowVideoIconSwitcher { get; private set; }
        /// <summary>
        /// 离线收益视频免广告
        /// </summary>
        public bool OfflineNoAdsSwitcher { get; private set; }
        /// <summary>
        /// bonus视频领取免广告
        /// </summary>
        public bool BonusNoAdsSwitcher { get; private set; }
        /// <summary>
        /// 抽奖视频领取免广告
        /// </summary>
        public bool SpinNoAdsSwitcher { get; private set; }
        /// <summary>
        /// upgrade视频领取免广告
        /// </summary>
        public bool UpgradeNoAdsSwitcher { get; private set; }
        /// <summary>
        /// Relive视频领取免广告
        /// </summary>
        public bool ReliveNoAdsSwitcher { get; private set; }
        /// <summary>
        /// 订阅界面是否显示文本描述
        /// </summary>
        public bool SubscribeVipTextDesSwicher { get; private set; }

        #endregion

        /// <summary>
        /// 全局开关初始化在启动的时候初始化
        /// </summary>
        public void Init()
        {
            // Defaults are set before the remote lookup so that any switch missing from the remote
            // config keeps a known value: game-over doubling, level-up doubling and the VIP text
            // are on, and the rest are off.
            OfflieMultipleRewardSwotch = false;
            GameOverMultipleRewardSwotch = true;
            LevelUpMultipleRewardSwotch = true;

            DailyGiftUnlimitedSwitcher = false;
            ShowVideoIconSwitcher = false;
            OfflineNoAdsSwitcher = false;
            BonusNoAdsSwitcher = false;
            SpinNoAdsSwitcher = false;
            UpgradeNoAdsSwitcher = false;
            ReliveNoAdsSwitcher = false;
            SubscribeVipTextDesSwicher = true;
            // When there is no remote config or no switchers_config, the defaults above are final.
            var remote = GiftClient.GiftConfigCache.Instance.RemoteConfig;
            if (remote != null)
            {
                var switchers = remote.switchers_config;
                if(switchers != null)
                {
                    // Each remote entry is checked separately, so one absent switch does not stop
                    // the others from being applied.
                    var offlineMultipleReward = switchers.offline_multiple_reward_switcher;
                    if (offlineMultipleReward != null)
                    {
                        OfflieMultipleRewardSwotch = offlineMultipleReward.enable;
                    }

                    var levelupMultipleReward = switchers.levelup_multiple_reward_switcher;
                    if (levelupMultipleReward != null)
                    {
                        LevelUpMultipleRewardSwotch = levelupMultipleReward.enable;
                    }

                    var gameoverMultipleReward = switchers.gameover_multiple_reward_switcher;
                    if (gameoverMultipleReward != null)
                    {
                        GameOverMultipleRewardSwotch = gameoverMultipleReward.enable;
                    }
                    // These lookups go through remote.switchers_config again instead of the local
                    // switchers variable; the null check above has already passed for it.
                    var videoIcon = remote.switchers_config.show_video_icon_switcher;
                    if (videoIcon != null)
                    {
                        ShowVideoIconSwitcher = videoIcon.enable;
                    }
                    var noAdsOffline = remote.switchers_config.offline_no_ads_switcher;
                    if (noAdsOffline != null)
                    {
                        OfflineNoAdsSwitcher = noAdsOffline.enable;
                    }
                    var noAdsBonus = remote.switchers_config.bonus_no_ads_switcher;
                    if (noAdsBonus != null)
                    {
                        BonusNoAdsSwitcher = noAdsBonus.enable;
                    }
                    var noAdsSpin = remote.switchers_config.spin_no_ads_switcher;
                    if (noAdsSpin != null)
                    {
                        SpinNoAdsSwitcher = noAdsSpin.enable;
                    }
                    var noAdsUpgrade = remote.switchers_config.upgrade_no_ads_switcher;
                    if (noAdsUpgrade != null)
                    {
                        UpgradeNoAdsSwitcher = noAdsUpgrade.enable;
                    }
                    var noAdsRelive = remote.switchers_config.relive_no_ads_switcher;
                    if (noAdsRelive != null)
                    {
                        ReliveNoAdsSwitcher = noAdsRelive.enable;
                    }
                    var unlimitedDailyGift = switchers.daily_gift_unlimited_switcher;
                    if (unlimitedDailyGift != null)
                    {
                        DailyGiftUnlimitedSwitcher = unlimitedDailyGift.enable;
                    }
                    var subscribeVipTextDes = switchers.subscribe_vip_text_description_switcher;
                    if (subscribeVipTextDes != null)
                    {
                        SubscribeVipTextDesSwicher = subscribeVipTextDes.enable;
                    }
                }
            }
        }
    }
}
