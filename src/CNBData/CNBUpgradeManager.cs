/*
 * Keeps four level-keyed upgrade tables (speed, power, coin, offline) and answers cost, property
 * and max-level queries for the levels in BelmeRixData, which are read fresh on each call. Init
 * fills the tables from resource configs and must run first: before it, lookups throw
 * KeyNotFoundException and max-level queries throw InvalidOperationException. Two further methods
 * pick a free upgrade to offer, one for the nature path and one for the coin-streak path, each
 * gated by the remote gift config and by per-path history in CNBDataMananger. The streak method
 * stores its pick, and the nature method reads that stored type so it does not offer it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CNBDebug;
using BelmeRix;
using FennoTro;
using GiftClient;
using Random = UnityEngine.Random;
using ZalleZa;

namespace CNBData
{
	public class CNBUpgradeManager : Singleton<CNBUpgradeManager>
	{
		/// <summary>
		/// Each table maps a level to its config row; a current level with no row makes the
		/// matching Cur*Cost or Cur*Property call throw KeyNotFoundException.
		/// </summary>
		private Dictionary<int, CNBUpgradePropertyModel> _speedConfigDic = new Dictionary<int, CNBUpgradePropertyModel>();
		private Dictionary<int, CNBUpgradePropertyModel> _powerConfigDic = new Dictionary<int, CNBUpgradePropertyModel>();
		private Dictionary<int, CNBUpgradePropertyModel> _coinConfigDic = new Dictionary<int, CNBUpgradePropertyModel>();
		private Dictionary<int, CNBUpgradePropertyModel> _offlineConfigDic = new Dictionary<int, CNBUpgradePropertyModel>();
		
		/// <summary>
		/// Returns the Cost of the row whose key equals the current speed level, so speed level 3
		/// reads row 3.
		/// </summary>
		public int CurSpeedCost()
		{
			return _speedConfigDic[MonoSingleton<BelmeRixData>.Instance.CurSpeedLevel].Cost;
		}
		public int CurPowerCost()
		{
			return _powerConfigDic[MonoSingleton<BelmeRixData>.Instance.CurPowerLevel].Cost;
		}
		public int CurCoinCost()
		{
			return _coinConfigDic[MonoSingleton<BelmeRixData>.Instance.CurCoinLevel].Cost;
		}
		public int CurOfflineCost()
		{
			return _offlineConfigDic[MonoSingleton<BelmeRixData>.Instance.CurOfflineLevel].Cost;
		}  
		
		/// <summary>
		/// Reads the Property of the same row that CurSpeedCost reads, so at any one moment the two
		/// describe the same level.
		/// </summary>
		public float CurSpeedProperty()
		{
			return _speedConfigDic[MonoSingleton<BelmeRixData>.Instance.CurSpeedLevel].Property;
		}
		public float CurPowerProperty()
		{
			return _powerConfigDic[MonoSingleton<BelmeRixData>.Instance.CurPowerLevel].Property;
		}
		public float CurCoinProperty()
		{
			return _coinConfigDic[MonoSingleton<BelmeRixData>.Instance.CurCoinLevel].Property;
		}
		public float CurOfflineProperty()
		{
			return _offlineConfigDic[MonoSingleton<BelmeRixData>.Instance.CurOfflineLevel].Property;
		}
			
		/// <summary>
		/// Each Init* call fills only its own table, so this order does not change the results;
		/// calling Init again overwrites rows with matching levels and keeps rows that the new
		/// config no longer lists.
		/// </summary>
		public void Init()
		{
			InitCoinConfig();
			InitOfflineConfig();
			InitPowerConfig();
			InitSpeedConfig();
		}
	
		/// <summary>
		/// The config name passes through AdjustResourcePath before loading, so which file is read
		/// depends on CNBDivideGroupManager.
		/// </summary>
		private void InitSpeedConfig()
		{
			foreach (CNBUpgradePropertyModel upgradePropertyModel in Singleton<CNBPropertyModelManager>.Instance.GetUpgradePropertyModels(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBUpgradeSpeedConfig")))
			{
				// A repeated level overwrites the earlier row instead of throwing, so the last row
				// for a level wins.
				if (_speedConfigDic.ContainsKey(upgradePropertyModel.Level))
				{
					_speedConfigDic[upgradePropertyModel.Level] = upgradePropertyModel;
				}
				else
				{
					_speedConfigDic.Add(upgradePropertyModel.Level, upgradePropertyModel);
				}
			}
		}
	
		private void InitPowerConfig()
		{
			foreach (CNBUpgradePropertyModel upgradePropertyModel in Singleton<CNBPropertyModelManager>.Instance.GetUpgradePropertyModels(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBUpgradePowerConfig")))
			{
				if (_powerConfigDic.ContainsKey(upgradePropertyModel.Level))
				{
					_powerConfigDic[upgradePropertyModel.Level] = upgradePropertyModel;
				}
				else
				{
					_powerConfigDic.Add(upgradePropertyModel.Level, upgradePropertyModel);
				}
			}
		}
	
		private void InitCoinConfig()
		{
			foreach (CNBUpgradePropertyModel upgradePropertyModel in Singleton<CNBPropertyModelManager>.Instance.GetUpgradePropertyModels(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBUpgradeCoinConfig")))
			{
				if (_coinConfigDic.ContainsKey(upgradePropertyModel.Level))
				{
					_coinConfigDic[upgradePropertyModel.Level] = upgradePropertyModel;
				}
				else
				{
					_coinConfigDic.Add(upgradePropertyModel.Level, upgradePropertyModel);
				}
			}
		}

		private void InitOfflineConfig()
		{
			foreach (CNBUpgradePropertyModel upgradePropertyModel in Singleton<CNBPropertyModelManager>.Instance.GetUpgradePropertyModels(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBUpgradeOfflineConfig")))
			{
				if (_offlineConfigDic.ContainsKey(upgradePropertyModel.Level))
				{
					_offlineConfigDic[upgradePropertyModel.Level] = upgradePropertyModel;
				}
				else
				{
					_offlineConfigDic.Add(upgradePropertyModel.Level, upgradePropertyModel);
				}
			}
		}
		
		/// <summary>
		/// Takes the key of the last entry that Last() enumerates, not the largest key, so it is
		/// the maximum level only when the config lists levels in ascending order.
		/// </summary>
		public int GetSpeedMaxLevel()
		{
			return _speedConfigDic.Last().Key;
		}
		public int GetPowerMaxLevel()
		{
			return _powerConfigDic.Last().Key;
		}	
		public int GetEarnCoinMaxLevel()
		{
			return _coinConfigDic.Last().Key;
		}	
		public int GetOfflineMaxLevel()
		{
			return _offlineConfigDic.Last().Key;
		}
		/*
		 * Found the specified free upgrade type
		 */
		public GameUpgradeType GetVideoGameUpgradeType()
		{
			// Returns none unless every gate passes: the remote config and its free-upgrade block
			// exist, the effect requirement is met or absent, today's offer count is below
			// max_times and enough minutes have passed. It then draws a weighted candidate and
			// leaves out the types offered last time. It does not record its own pick.
			GameUpgradeType gameUpgradeType = GameUpgradeType.none;
			GiftRemoteConfig giftRemoteConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig;
			if (giftRemoteConfig != null)
			{
				GiftMiscConfig.FreeUpgradeFunctionItemConfig freeUpgradeFunctionItemConfig = giftRemoteConfig.misc_config.free_upgrade_function_item_config;
				if (freeUpgradeFunctionItemConfig != null)
				{
					GiftMiscConfig.SingleFreeUpgradeFunctionItemConfig.EffectRequirementConfig effectRequirementConfig = freeUpgradeFunctionItemConfig.nature.effect_requirement;
					GiftMiscConfig.SingleFreeUpgradeFunctionItemConfig.AppearConfig appearConfig = freeUpgradeFunctionItemConfig.nature.appear_config;
					GiftMiscConfig.SingleFreeUpgradeFunctionItemConfig.AppearWeightConfig appearWeightConfig = freeUpgradeFunctionItemConfig.nature.appear_weight;
					int curDayPlayGames = Singleton<CNBDataMananger>.Instance.CurDayPlayGames;
					Debug.Log("[CNBUpgradeManager] : cur_day_play_times " + curDayPlayGames);
					
					// A null requirement skips this gate; otherwise both conditions must hold, so
					// requirement level 3 with 2 games passes at game level 5 with 2 games played
					// today, but fails with only 1 game.
					if ((effectRequirementConfig != null && MonoSingleton<BelmeRixData>.Instance.GameLevel >= effectRequirementConfig.level && curDayPlayGames >= effectRequirementConfig.cur_day_play_games) || effectRequirementConfig == null)
					{
						long freeUpgradeAppearLastTime = Singleton<CNBDataMananger>.Instance.GetFreeUpgradeAppearLastTime(UpgradeConsumeType.nature.ToString());
						string freeUpgradeAppearLastType = Singleton<CNBDataMananger>.Instance.GetFreeUpgradeAppearLastType(UpgradeConsumeType.nature.ToString());
						// The stored time is subtracted from the current time and divided by 60 to
						// compare with intervalMinutes, so a stored 9400 against a current 10000
						// gives 10 minutes.
						float minutesSinceLastAppear = (TimeUtils.GetCurrentUTSeconds() - freeUpgradeAppearLastTime) / 60f;
						Debug.Log("[CNBUpgradeManager] : Last show free upgrade has gun --> " + minutesSinceLastAppear + " minutes");
						Debug.Log("[CNBUpgradeManager] : Last show free upgrade type " + freeUpgradeAppearLastType);
						int curDayFreeUpgradeTimes = Singleton<CNBDataMananger>.Instance.GetCurDayFreeUpgradeTimes(UpgradeConsumeType.nature.ToString());
						Debug.Log("[CNBUpgradeManager] : curDayFreeUpgradeTimes " + curDayFreeUpgradeTimes);
						// The streak path's last type is read as well, so the nature offer can
						// avoid repeating what that path showed.
						string coinStreakAppearLastType = Singleton<CNBDataMananger>.Instance.GetFreeUpgradeAppearLastType(UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString());
						GameUpgradeType lastCoinStreakType = GameUpgradeType.none;
						if (string.IsNullOrEmpty(coinStreakAppearLastType))
						{
							lastCoinStreakType = GameUpgradeType.none;
						}
						else
						{
							// Enum.Parse throws ArgumentException if the stored string is not a
							// GameUpgradeType name; a stored "none" parses to none.
							lastCoinStreakType = (GameUpgradeType)Enum.Parse(typeof(GameUpgradeType), coinStreakAppearLastType);
						}
						GameUpgradeType lastNatureType = GameUpgradeType.none;
						if (string.IsNullOrEmpty(freeUpgradeAppearLastType))
						{
							lastNatureType = GameUpgradeType.none;
						}
						else
						{
							lastNatureType = (GameUpgradeType)Enum.Parse(typeof(GameUpgradeType), freeUpgradeAppearLastType);
						}
						// With max_times 3 and intervalMinutes 30, an offer is allowed after 2
						// offers today and 45 minutes elapsed, but not after 3 offers today or
						// after only 20 minutes.
						if (curDayFreeUpgradeTimes < appearConfig.max_times && minutesSinceLastAppear >= appearConfig.intervalMinutes)
						{
							// Keys are enum names, so the string Grab returns can be parsed back
							// into a GameUpgradeType.
							Dictionary<string, float> candidates = new Dictionary<string, float>();
							candidates.Add(GameUpgradeType.fire_speed.ToString(), (float)appearWeightConfig.fire_spped);
							
							// Each later track becomes a candidate only once the track before it
							// is above level 1, so speed 1, power 4 and coin 2 give fire_speed,
							// coins and offline_earnings.
							if (MonoSingleton<BelmeRixData>.Instance.CurSpeedLevel > 1)
							{
								candidates.Add(GameUpgradeType.fire_power.ToString(), (float)appearWeightConfig.fire_power);
							}
							
							if (MonoSingleton<BelmeRixData>.Instance.CurPowerLevel > 1)
							{
								candidates.Add(GameUpgradeType.coins.ToString(), (float)appearWeightConfig.coins);
							}
							
							if (MonoSingleton<BelmeRixData>.Instance.CurCoinLevel > 1)
							{
								candidates.Add(GameUpgradeType.offline_earnings.ToString(), (float)appearWeightConfig.offline_earnings);
							}
							
							// With no history on either path, all eligible candidates are kept and
							// fire_speed is the default.
							if (lastNatureType == GameUpgradeType.none && lastCoinStreakType == GameUpgradeType.none)
							{
								gameUpgradeType = (GameUpgradeType)Enum.Parse(typeof(GameUpgradeType), CNBHitTarggetByWeightUtil.Grab(candidates, GameUpgradeType.fire_speed.ToString()));
							}
							else if ((lastNatureType == GameUpgradeType.none && lastCoinStreakType != GameUpgradeType.none) || (lastNatureType != GameUpgradeType.none && lastCoinStreakType == GameUpgradeType.none) || (lastNatureType != GameUpgradeType.none && lastCoinStreakType != GameUpgradeType.none && lastNatureType == lastCoinStreakType))
							{
								// This branch covers exactly one path having a last type, or both
								// paths having the same one, and the streak type wins when set:
								// nature coins with streak none removes coins, while fire_power on
								// both removes fire_power.
								GameUpgradeType lastType = lastNatureType;
								if (lastCoinStreakType != GameUpgradeType.none)
								{
									lastType = lastCoinStreakType;
								}
								candidates.Remove(lastType.ToString());
								// The default given to Grab is a uniformly random remaining key.
								// If removal leaves no candidate, no type is offered.
								if (candidates.Count > 0)
								{
									gameUpgradeType = (GameUpgradeType)Enum.Parse(typeof(GameUpgradeType), CNBHitTarggetByWeightUtil.Grab(candidates, candidates.ToList()[Random.Range(0, candidates.Count)].Key));
								}
							}
							else
							{
								// Both distinct previous types are removed. If no other candidate
								// remains eligible, no type is offered.
								candidates.Remove(lastNatureType.ToString());
								candidates.Remove(lastCoinStreakType.ToString());
								if (candidates.Count > 0)
								{
									gameUpgradeType = (GameUpgradeType)Enum.Parse(typeof(GameUpgradeType), CNBHitTarggetByWeightUtil.Grab(candidates, candidates.ToList()[Random.Range(0, candidates.Count)].Key));
								}
							}
						}
					}
				}
			}
			// The result stays none if any gate failed or no candidate remained.
			Debug.Log("[CNBUpgradeManager] : upgrade type -> " + gameUpgradeType);
			return gameUpgradeType;
		}

		/// <summary>
		/// Once a non-none type is stored for the streak path, it is returned at once, skipping the
		/// streak count and all config gates. Otherwise an offer needs at least four consecutive
		/// coin upgrades and the same kind of gates as the nature path, read from the
		/// after_upgrade_use_coins_several_times config block; a call that passes offers the
		/// caller's current type and stores it.
		/// </summary>
		public GameUpgradeType CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes(int continuousUpgradeCurItemByCoinsTimes, GameUpgradeType curUpgradeType)
		{
			GameUpgradeType gameUpgradeType = GameUpgradeType.none;
			string freeUpgradeAppearLastType = Singleton<CNBDataMananger>.Instance.GetFreeUpgradeAppearLastType(UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString());
			if (!string.IsNullOrEmpty(freeUpgradeAppearLastType))
			{
				GameUpgradeType lastType = (GameUpgradeType)Enum.Parse(typeof(GameUpgradeType), freeUpgradeAppearLastType);
				if (lastType != GameUpgradeType.none)
				{
					Debug.Log("[CNBUpgradeManager] : CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes : lastType -> " + lastType);
					return lastType;
				}
			}
			Debug.Log("[CNBUpgradeManager] : continuousUpgradeCurItemByCoinsTimes " + continuousUpgradeCurItemByCoinsTimes);
			// Three or fewer consecutive coin upgrades never lead to an offer: 3 returns none,
			// while 4 goes on to the config gates.
			if (continuousUpgradeCurItemByCoinsTimes <= 3)
			{
				return GameUpgradeType.none;
			}
			GiftRemoteConfig giftRemoteConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig;
			if (giftRemoteConfig != null)
			{
				GiftMiscConfig.FreeUpgradeFunctionItemConfig freeUpgradeFunctionItemConfig = giftRemoteConfig.misc_config.free_upgrade_function_item_config;
				if (freeUpgradeFunctionItemConfig != null)
				{
					GiftMiscConfig.SingleFreeUpgradeFunctionItemConfig.EffectRequirementConfig effectRequirementConfig = freeUpgradeFunctionItemConfig.after_upgrade_use_coins_several_times.effect_requirement;
					GiftMiscConfig.SingleFreeUpgradeFunctionItemConfig.AppearConfig appearConfig = freeUpgradeFunctionItemConfig.after_upgrade_use_coins_several_times.appear_config;
					int curDayPlayGames = Singleton<CNBDataMananger>.Instance.CurDayPlayGames;
					Debug.Log("[CNBUpgradeManager] : CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes cur_day_play_times " + curDayPlayGames);
					// The gate has the same shape as the nature path: a null requirement passes,
					// otherwise both game level and today's games must reach their minimums.
					if ((effectRequirementConfig != null && MonoSingleton<BelmeRixData>.Instance.GameLevel >= effectRequirementConfig.level && curDayPlayGames >= effectRequirementConfig.cur_day_play_games) || effectRequirementConfig == null)
					{
						long freeUpgradeAppearLastTime = Singleton<CNBDataMananger>.Instance.GetFreeUpgradeAppearLastTime(UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString());
						float minutesSinceLastAppear = (TimeUtils.GetCurrentUTSeconds() - freeUpgradeAppearLastTime) / 60f;
						Debug.Log("[CNBUpgradeManager] : CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes Last show free upgrade has gun --> " + minutesSinceLastAppear + " minutes");
						int curDayFreeUpgradeTimes = Singleton<CNBDataMananger>.Instance.GetCurDayFreeUpgradeTimes(UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString());
						Debug.Log("[CNBUpgradeManager] : CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes curDayFreeUpgradeTimes " + curDayFreeUpgradeTimes);
						if (curDayFreeUpgradeTimes < appearConfig.max_times && minutesSinceLastAppear >= appearConfig.intervalMinutes)
						{
							gameUpgradeType = curUpgradeType;
							// Storing the type makes later calls return it at once and makes
							// GetVideoGameUpgradeType exclude it from its draw.
							Singleton<CNBDataMananger>.Instance.SetFreeUpgradeAppearLastType(UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString(), gameUpgradeType.ToString());
						}
					}
				}
			}
			Debug.Log("[CNBUpgradeManager] : CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes ：upgrade type -> " + gameUpgradeType);
			return gameUpgradeType;
		}
		
		/// <summary>
		/// Member names serve, through ToString, as keys for per-path history in CNBDataMananger,
		/// so renaming one changes which stored data it reads.
		/// </summary>
		public enum UpgradeConsumeType
		{
			Coin,
			nature,
			after_upgrade_use_coins_several_times
		}
		/// <summary>
		/// Names are stored as strings and parsed back with Enum.Parse, so renaming a member makes
		/// previously stored values throw when parsed.
		/// </summary>
		public enum GameUpgradeType
		{
			none,
			fire_speed,
			fire_power,
			coins,
			offline_earnings
		}
	}  
	
}
