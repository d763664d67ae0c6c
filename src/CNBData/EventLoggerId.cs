/*
 * String ids for analytics events, covering play, rewarded videos, pages, upgrades, dialogs,
 * guides, shops and quests. As const fields their values are compiled into each caller, so
 * changing one means rebuilding those callers.
 */
using UnityEngine;

namespace CNBData
{
	public class EventLoggerId
	{
		public const string PlayGame = "play_game";
		public const string VideoRevive = "video_revive";
		public const string VideoDoubleOffline = "video_double_offline";
		public const string VideoDoubleCoins = "video_double_coins";
		public const string MainScene = "main_scene";
		public const string BackgroundPage = "background_page";
		public const string CannonPage = "cannon_page";
		public const string UpgradeFireSpeed = "upgrade_fire_speed";
		public const string UpgradeFirePower = "upgrade_fire_power";
		public const string UpgradeCoins = "upgrade_coins";
		public const string UpgradeOffline = "upgrade_offline";
		public const string BallBlast = "ball_blast";
		public const string DialogOfflineEarnings = "dialog_offline_earnings";
		public const string DialogExtraLife = "dialog_extra_life";
		public const string DialogAfterDeath = "dialog_after_death";
		public const string DialogRateUs = "dialog_rate_us";
		public const string DialogLevelUp = "dialog_level_up";
		public const string VideoNotReady = "video_not_ready";
		/// <summary>
		/// Unlike the constant's name, this id has no guide prefix; GuideSwipeToSurvive's value
		/// also ends with an underscore.
		/// </summary>
		public const string GuideSwipeToShoot = "swipe_to_shoot";
		public const string GuideSwipeToSurvive = "swipe_to_survive_";
		/// <summary>
		/// Same value as UpgradeFireSpeed, so events logged under either constant carry one
		/// identical id.
		/// </summary>
		public const string GuideUpgradeFireSpeed = "upgrade_fire_speed";
		public const string RewardLuckySpin = "reward_luckyspin";
		public const string LuckySpin = "luckyspin";
		public const string FreeUpgrade = "free_upgrade";
		public const string AbilityLevelUp = "ability_level_up";
		public const string SecondPlayerInfo = "second_player_info";
		public const string PlayGameDetails = "play_game_details";
		public const string OfflineDialogDuration = "offline_dialog_duration";
		public const string Purchase = "purchase";
		public const string DiamondShop = "diamond_shop";
		public const string CoinShop = "coin_shop";
		public const string ShopNew = "shop_new";
		public const string VipShop = "vip_shop";
		public const string VipSource = "vip_source";
		public const string DailyQuest = "daily_quest";
		public const string DailyGift = "daily_gift";
		/// <summary>
		/// The constant is named UserScore but its value is just score.
		/// </summary>
		public const string UserScore = "score";
	}
}
