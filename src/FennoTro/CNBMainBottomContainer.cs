/*
 * Builds the main screen's bottom bar of four upgrade buttons (fire speed, fire power, coins,
 * offline earnings) from one prefab, and decides for each upgrade type whether a click spends
 * coins or plays a rewarded video for a free upgrade. Awake creates the items and subscribes to
 * coin changes. Start asks the upgrade manager whether to arm a free-upgrade offer, either on the
 * manager's own schedule or after several coin upgrades of one type, and arms it only if a video
 * is ready. Each click goes through UpgradeFunction to RealUpgradeItem, which charges coins or
 * records the free use, raises the level, then re-checks unlocks and offers and redraws every
 * item. IsFreeUpgrade reads shared state: _curUpgradeConsumeType, the two free-type fields and the
 * per-type coin-upgrade counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace FennoTro
{
	public class CNBMainBottomContainer : MonoBehaviour
	{
		/// <summary>
		/// Prefab path, loaded once in Awake and instantiated four times by CreatItem.
		/// </summary>
		private const string UpgradeItemPrePath = "HomeView/CNBMainBottomUpgradeItem";

		Dictionary<string, GameObject> _allObjects;
		GameObject UpgradeItemPre;
		Transform itemContent;

		CNBMainBottomUpgradeItem speedUpgradeItem;
		CNBMainBottomUpgradeItem powerUpgradeItem;
		CNBMainBottomUpgradeItem coinsUpgradeItem;
		CNBMainBottomUpgradeItem offlineUpgradeItem;
		/// <summary>
		/// Stays true until all four items are unlocked; after that, CheckTagStatu stops
		/// re-evaluating the unlock chain.
		/// </summary>
		bool needCheckTagStatu = true;
		/// <summary>
		/// Cleared when the coin store opens and set again one second later, so repeated taps
		/// without enough coins open the store at most once per second.
		/// </summary>
		bool justShowOnceIapStore = true;

		/// <summary>
		/// Set while a free-upgrade video is pending, so repeated taps cannot start a second video;
		/// cleared in the video callback or when no video is played.
		/// </summary>
		bool hasClickVideo;
		/// <summary>
		/// Records for each type how its armed free upgrade was granted; every entry starts as
		/// Coin. RealUpgradeItem reads the entry to pick which daily counter to bump, then resets
		/// it to Coin.
		/// </summary>
		Dictionary<CNBData.CNBUpgradeManager.GameUpgradeType, CNBData.CNBUpgradeManager.UpgradeConsumeType> _curUpgradeConsumeType = new Dictionary<CNBData.CNBUpgradeManager.GameUpgradeType, CNBData.CNBUpgradeManager.UpgradeConsumeType>
		{
			{ CNBData.CNBUpgradeManager.GameUpgradeType.fire_speed, CNBData.CNBUpgradeManager.UpgradeConsumeType.Coin },
			{ CNBData.CNBUpgradeManager.GameUpgradeType.fire_power, CNBData.CNBUpgradeManager.UpgradeConsumeType.Coin },
			{ CNBData.CNBUpgradeManager.GameUpgradeType.coins, CNBData.CNBUpgradeManager.UpgradeConsumeType.Coin },
			{ CNBData.CNBUpgradeManager.GameUpgradeType.offline_earnings, CNBData.CNBUpgradeManager.UpgradeConsumeType.Coin }
		};
		/// <summary>
		/// Type offered free on the manager's own schedule; set back to none once that free upgrade
		/// is used.
		/// </summary>
		CNBData.CNBUpgradeManager.GameUpgradeType _freeUpgradeByTypeNature;
		string _FreeUpgradeVideoShowPlace = "FreeUpgrade";
		/// <summary>
		/// Counts consecutive coin-paid upgrades of CurType; the manager uses it to decide whether
		/// to offer a free upgrade.
		/// </summary>
		int _continuousUpgradeCurItemByCoinsTimes;
		CNBData.CNBUpgradeManager.GameUpgradeType _freeTypeByTypeByUseServralCoins;
		/// <summary>
		/// Type currently offered free after a streak of coin upgrades; set back to none once it is
		/// used.
		/// </summary>
		CNBData.CNBUpgradeManager.GameUpgradeType _curType;

		/// <summary>
		/// Switching type resets the streak. Example: speed, speed, power gives counter 2 after the
		/// second speed, then 0 on the switch, then 1 after the power purchase.
		/// </summary>
		CNBData.CNBUpgradeManager.GameUpgradeType CurType
		{
			get { return _curType; }
			set
			{
				if (value != _curType)
				{
					_continuousUpgradeCurItemByCoinsTimes = 0;
				}
				_curType = value;
			}
		}

		void Awake()
		{
			_allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);
			UpgradeItemPre = AssetUtils.GetView(UpgradeItemPrePath, null, true);

			// Requires a child named ItemContent; the items are parented under it.
			itemContent = _allObjects["ItemContent"].transform;

			// Paired with the unsubscribe in OnDestroy, so a destroyed bar is no longer called on
			// coin changes.
			CNBData.CNBDataMananger.Instance.OnCoinChange += OnCoinsChange;
			// Needs the prefab and itemContent loaded above. Offers are not armed yet, so every
			// item is created as a coin item.
			CreatItem();
		}

		void Start()
		{
			// Scheduled offer: armed only when a video is ready; otherwise the unavailability is
			// logged and the type keeps the Coin consume type.
			CNBData.CNBUpgradeManager.GameUpgradeType videoGameUpgradeType = CNBData.CNBUpgradeManager.Instance.GetVideoGameUpgradeType();
			if (videoGameUpgradeType != CNBData.CNBUpgradeManager.GameUpgradeType.none)
			{
                if (CNBRoot.CNBADShowManager.Instance.IsVideoReady())
                {
                    EventLogger.Instance.LogEvent("free_upgrade", videoGameUpgradeType.ToString(), "show", null);
                    EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, true);
                    _curUpgradeConsumeType[videoGameUpgradeType] = CNBData.CNBUpgradeManager.UpgradeConsumeType.nature;
                    _freeUpgradeByTypeNature = videoGameUpgradeType;
                }
                else
                {
                    EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, false);
					_curUpgradeConsumeType[videoGameUpgradeType] = CNBData.CNBUpgradeManager.UpgradeConsumeType.Coin;
				}
			}
			else
			{
				_curUpgradeConsumeType[videoGameUpgradeType] = CNBData.CNBUpgradeManager.UpgradeConsumeType.Coin;
			}

			// At Start the streak counter is 0 and CurType still holds its initial value; both are
			// passed to the manager as they are.
			CNBData.CNBUpgradeManager.GameUpgradeType upgradeUseCoinsSeveralTimes = CNBData.CNBUpgradeManager.Instance.CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes(_continuousUpgradeCurItemByCoinsTimes, CurType);
			if (upgradeUseCoinsSeveralTimes != CNBData.CNBUpgradeManager.GameUpgradeType.none)
			{
				if (CNBRoot.CNBADShowManager.Instance.IsVideoReady())
				{
					EventLogger.Instance.LogEvent("free_upgrade", upgradeUseCoinsSeveralTimes.ToString(), "show", null);
					EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, true);
					_curUpgradeConsumeType[upgradeUseCoinsSeveralTimes] = CNBData.CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times;
					_freeTypeByTypeByUseServralCoins = upgradeUseCoinsSeveralTimes;
				}
				else
				{
					EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, false);
					_curUpgradeConsumeType[upgradeUseCoinsSeveralTimes] = CNBData.CNBUpgradeManager.UpgradeConsumeType.Coin;
				}
			}

			// CheckTagStatu ends with RefreshAllItemUI, so items redraw with any offer armed
			// above.
			CheckTagStatu();
		}

		/// <summary>
		/// Creates the four items in fixed order under itemContent; each item reports its type and
		/// displayed price to UpgradeFunction when clicked.
		/// </summary>
		void CreatItem()
		{
			speedUpgradeItem = Instantiate(UpgradeItemPre, itemContent).GetComponent<CNBMainBottomUpgradeItem>();
			powerUpgradeItem = Instantiate(UpgradeItemPre, itemContent).GetComponent<CNBMainBottomUpgradeItem>();
			coinsUpgradeItem = Instantiate(UpgradeItemPre, itemContent).GetComponent<CNBMainBottomUpgradeItem>();
			offlineUpgradeItem = Instantiate(UpgradeItemPre, itemContent).GetComponent<CNBMainBottomUpgradeItem>();

			speedUpgradeItem.CreatItem(CNBData.CNBUpgradeManager.GameUpgradeType.fire_speed, IsFreeUpgrade(CNBData.CNBUpgradeManager.GameUpgradeType.fire_speed));
			powerUpgradeItem.CreatItem(CNBData.CNBUpgradeManager.GameUpgradeType.fire_power, IsFreeUpgrade(CNBData.CNBUpgradeManager.GameUpgradeType.fire_power));
			coinsUpgradeItem.CreatItem(CNBData.CNBUpgradeManager.GameUpgradeType.coins, IsFreeUpgrade(CNBData.CNBUpgradeManager.GameUpgradeType.coins));
			offlineUpgradeItem.CreatItem(CNBData.CNBUpgradeManager.GameUpgradeType.offline_earnings, IsFreeUpgrade(CNBData.CNBUpgradeManager.GameUpgradeType.offline_earnings));

			speedUpgradeItem.OnClickUpgrade = UpgradeFunction;
			powerUpgradeItem.OnClickUpgrade = UpgradeFunction;
			coinsUpgradeItem.OnClickUpgrade = UpgradeFunction;
			offlineUpgradeItem.OnClickUpgrade = UpgradeFunction;
		}

		/// <summary>
		/// Recomputes the free flag per type on every redraw, so a used offer or a newly armed one
		/// shows up immediately.
		/// </summary>
		void RefreshAllItemUI()
		{
			speedUpgradeItem.RefreshItemAllUI(IsFreeUpgrade(CNBData.CNBUpgradeManager.GameUpgradeType.fire_speed));
			powerUpgradeItem.RefreshItemAllUI(IsFreeUpgrade(CNBData.CNBUpgradeManager.GameUpgradeType.fire_power));
			coinsUpgradeItem.RefreshItemAllUI(IsFreeUpgrade(CNBData.CNBUpgradeManager.GameUpgradeType.coins));
			offlineUpgradeItem.RefreshItemAllUI(IsFreeUpgrade(CNBData.CNBUpgradeManager.GameUpgradeType.offline_earnings));
		}

		/// <summary>
		/// Keeps affordability in sync, e.g. an item turns gray when the balance drops below its
		/// price.
		/// </summary>
		void OnCoinsChange()
		{
			RefreshAllItemUI();
		}

		void OnDestroy()
		{
			CNBData.CNBDataMananger.Instance.OnCoinChange -= OnCoinsChange;
		}

		/// <summary>
		/// Runs after each upgrade with the price just paid, after any coin deduction. If the
		/// balance can no longer cover that price and the manager nominates the current type, it
		/// waits one second and arms a streak offer only if a video is ready. Example: 150 coins,
		/// pay 100, 50 remain, 50 &lt; 100, so the check runs.
		/// </summary>
		void CheckIsUseCoinsSevealTimes(int curPrice)
		{
			if (CNBData.CNBDataMananger.Instance.Coin < curPrice)
			{
				CNBData.CNBUpgradeManager.GameUpgradeType upgradeUseCoinsSeveralTimes = CNBData.CNBUpgradeManager.Instance.CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes(_continuousUpgradeCurItemByCoinsTimes, CurType);
				if (upgradeUseCoinsSeveralTimes != CNBData.CNBUpgradeManager.GameUpgradeType.none && upgradeUseCoinsSeveralTimes == CurType)
				{
					StartCoroutine(ZalleZa.CNBCoroutineUtil.DelayAction(1f, () =>
						{
							if (CNBRoot.CNBADShowManager.Instance.IsVideoReady())
							{
								EventLogger.Instance.LogEvent("free_upgrade", upgradeUseCoinsSeveralTimes.ToString(), "show", null);
								EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, true);
								_curUpgradeConsumeType[upgradeUseCoinsSeveralTimes] = CNBData.CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times;
								_freeTypeByTypeByUseServralCoins = upgradeUseCoinsSeveralTimes;
								RefreshAllItemUI();
							}
							else
							{
								EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, false);
							}
						}));
				}
			}
		}
		
		/// <summary>
		/// A type is free when it matches either armed offer; a field holding none counts as no
		/// offer.
		/// </summary>
		bool IsFreeUpgrade(CNBData.CNBUpgradeManager.GameUpgradeType statu)
		{
			return (_freeUpgradeByTypeNature != CNBData.CNBUpgradeManager.GameUpgradeType.none && statu == _freeUpgradeByTypeNature)
					|| (_freeTypeByTypeByUseServralCoins != CNBData.CNBUpgradeManager.GameUpgradeType.none && statu == _freeTypeByTypeByUseServralCoins);
		}

		/// <summary>
		/// Records the clicked type first, so the streak counter resets on a type switch before any
		/// counting.
		/// </summary>
		void UpgradeFunction(CNBData.CNBUpgradeManager.GameUpgradeType statu, int curPrice)
		{
			CurType = statu;
			if (IsFreeUpgrade(statu))
			{
				// Ignores taps while a free-upgrade video is pending.
				if (hasClickVideo)
				{
					return;
				}
				hasClickVideo = true;

				EventLogger.Instance.LogEvent("free_upgrade", statu.ToString(), "click", null);
                EventLogger.Instance.LogEvent("main_scene", "click", "free_upgrade", null);

                if (CNBRoot.CNBADShowManager.Instance.IsVideoReady())
				{
					EventLogger.Instance.LogEvent("free_upgrade", statu.ToString(), "video", null);
                    // The callback reports whether the reward was earned. DelayReward applies the
                    // upgrade only in that case, and the guard flag is cleared either way.
                    CNBRoot.CNBADShowManager.Instance.ShowVideo(_FreeUpgradeVideoShowPlace, (reward, hasShowVideo) =>
                    {
                        this.StartCoroutine(DelayReward(reward, statu, curPrice));
                        hasClickVideo = false;
                    });
				}
				else
				{
					// With no video ready: if the switch is off, the upgrade is granted without an
					// ad; otherwise a loading view reports that no video is available. The guard
					// is cleared in both branches.
					if (!CNBData.CNBGlobalFunctionSwitchManager.Instance.UpgradeNoAdsSwitcher)
					{
						hasClickVideo = false;
						RealUpgradeItem(statu, curPrice);
					}
					else
					{
						hasClickVideo = false;

						GameObject CNBInternetLoadingViewTemp = CNBWindow.CNBTopWindow.Instance.ShowView("CNBInternetLoadingView");
						CNBInternetLoadingView CNBInternetLoadingViewScript = CNBInternetLoadingViewTemp.GetComponent<CNBInternetLoadingView>();
						CNBInternetLoadingViewScript.OnNoVideo();
					}
				}
			}
			else
			{
				// Paid path: the streak counter grows before RealUpgradeItem, so
				// CheckIsUseCoinsSevealTimes sees the updated count.
				if (CNBData.CNBDataMananger.Instance.Coin >= curPrice)
				{
					_continuousUpgradeCurItemByCoinsTimes++;
					RealUpgradeItem(statu, curPrice);
				}
				else
				{
					// Not enough coins: opens the diamond store on its coin tab, throttled by
					// justShowOnceIapStore.
					if (justShowOnceIapStore)
					{
						justShowOnceIapStore = false;
						StartCoroutine(ZalleZa.CNBCoroutineUtil.DelayAction(1f, () =>
						{
							justShowOnceIapStore = true;
						}));

						// After the transition mask plays, posts the package-state notification
						// with the three flags, then opens the store and scrolls it to coins.
						MonoSingleton<CNBRoot.CNBTransitionMask>.Instance.PlayOnce(() => {
							Hashtable data = new Hashtable();
							data.Add("HideCoinsAdd", false);
							data.Add("DiamondAddStatu", false);
							data.Add("WithAnim", false);
							NotificationCenter.DefaultCenter.PostNotification(this, BelmeRix.BelmeRixNotificationConst.OnUserPackageShowStateChange, data);
                            CNBDiamondStoreView diamondView = CNBWindow.CNBTopWindow.Instance.ShowView("StoreView/CNBDiamondStoreView").GetComponent<CNBDiamondStoreView>();
                            diamondView.MoveToCoinView();
                        }, () => {
                            
                        });
					}
				}
			}
		}

		/// <summary>
		/// Waits 0.2 seconds of real time, unaffected by timeScale, after the video closes; the
		/// upgrade happens only when reward is true.
		/// </summary>
		IEnumerator DelayReward(bool reward, CNBData.CNBUpgradeManager.GameUpgradeType statu, int curPrice)
		{
			yield return new WaitForSecondsRealtime(0.2f);
			if (reward)
			{
				RealUpgradeItem(statu, curPrice);
			}
		}

		void RealUpgradeItem(CNBData.CNBUpgradeManager.GameUpgradeType statu, int curPrice)
		{
			HQSound.PlaySound("CNBCannonLevelUpAudio", 0.7f, false);

			// The level is read before BelmeRixData.UpgradeFunction raises it, so logs carry the
			// pre-upgrade level.
			int curUpgradeLevel = 0;
			string trackLevelName = string.Empty;
			string eventName = string.Empty;
			switch (statu)
			{
				case CNBData.CNBUpgradeManager.GameUpgradeType.fire_speed:
					curUpgradeLevel = MonoSingleton<CNBData.BelmeRixData>.Instance.CurSpeedLevel;
					trackLevelName = "fire_speed_";
					eventName = "upgrade_fire_speed";
					break;
				case CNBData.CNBUpgradeManager.GameUpgradeType.fire_power:
					curUpgradeLevel = MonoSingleton<CNBData.BelmeRixData>.Instance.CurPowerLevel;
					trackLevelName = "fire_power_";
					eventName = "upgrade_fire_power";
					break;
				case CNBData.CNBUpgradeManager.GameUpgradeType.coins:
					curUpgradeLevel = MonoSingleton<CNBData.BelmeRixData>.Instance.CurCoinLevel;
					trackLevelName = "coins_";
					eventName = "upgrade_coins";
					break;
				case CNBData.CNBUpgradeManager.GameUpgradeType.offline_earnings:
					curUpgradeLevel = MonoSingleton<CNBData.BelmeRixData>.Instance.CurOfflineLevel;
					trackLevelName = "offline_earnings_";
					eventName = "upgrade_offline";
					break;
				// Any other type leaves the event names empty and the level at 0.
				default:
					break;
			}
			EventLogger.Instance.LogEvent(eventName, "level", curUpgradeLevel.ToString(), null);
			EventLogger.Instance.LogEvent("ability_level_up", trackLevelName + "num", MonoSingleton<CNBData.BelmeRixData>.Instance.GameLevel.ToString(), null);

			// Free path: no coins are taken. It bumps the daily count and stores the last-appear
			// time for the offer kind, then clears the offer so the next click costs coins.
			if (IsFreeUpgrade(statu))
			{
				switch (_curUpgradeConsumeType[statu])
				{
					case CNBData.CNBUpgradeManager.UpgradeConsumeType.nature:
						CNBData.CNBDataMananger.Instance.SetCurDayFreeUpgradeTimes(CNBData.CNBUpgradeManager.UpgradeConsumeType.nature.ToString(), CNBData.CNBDataMananger.Instance.GetCurDayFreeUpgradeTimes(CNBData.CNBUpgradeManager.UpgradeConsumeType.nature.ToString()) + 1);
						CNBData.CNBDataMananger.Instance.SetFreeUpgradeAppearLastTime(CNBData.CNBUpgradeManager.UpgradeConsumeType.nature.ToString(), TimeUtils.GetCurrentUTSeconds());
						// Stores the name of the type that was just granted free.
						CNBData.CNBDataMananger.Instance.SetFreeUpgradeAppearLastType(CNBData.CNBUpgradeManager.UpgradeConsumeType.nature.ToString(), System.Enum.Parse(typeof(CNBData.CNBUpgradeManager.GameUpgradeType), _freeUpgradeByTypeNature.ToString()).ToString());
						_curUpgradeConsumeType[statu] = CNBData.CNBUpgradeManager.UpgradeConsumeType.Coin;
						_freeUpgradeByTypeNature = CNBData.CNBUpgradeManager.GameUpgradeType.none;
						break;
					case CNBData.CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times:
						// A streak offer also restarts the coin-upgrade streak.
						_continuousUpgradeCurItemByCoinsTimes = 0;
						CNBData.CNBDataMananger.Instance.SetCurDayFreeUpgradeTimes(CNBData.CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString(), CNBData.CNBDataMananger.Instance.GetCurDayFreeUpgradeTimes(CNBData.CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString()) + 1);
						CNBData.CNBDataMananger.Instance.SetFreeUpgradeAppearLastTime(CNBData.CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString(), TimeUtils.GetCurrentUTSeconds());
						CNBData.CNBDataMananger.Instance.SetFreeUpgradeAppearLastType(CNBData.CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString(), string.Empty);
						_curUpgradeConsumeType[statu] = CNBData.CNBUpgradeManager.UpgradeConsumeType.Coin;
						_freeTypeByTypeByUseServralCoins = CNBData.CNBUpgradeManager.GameUpgradeType.none;
						break;
				}
			}
			else
			{
                // Paid path: logs the purchase under a name such as "fire_speed_5" with the price,
                // then deducts the coins.
                EventLogger.Instance.OnGameBuy(trackLevelName + curUpgradeLevel, 1, curPrice);
                CNBData.CNBDataMananger.Instance.Coin -= curPrice;
			}

			MonoSingleton<CNBData.BelmeRixData>.Instance.UpgradeFunction(statu);

			// Order matters: unlocks first, then a possible new streak offer (delayed), then a
			// redraw, then the listeners are notified of the new cannon stats.
			CheckTagStatu();
			CheckIsUseCoinsSevealTimes(curPrice);
			RefreshAllItemUI();
			NotificationCenter.DefaultCenter.PostNotification(this, "OnCannonPropertyUpgrade");
		}
		
		/// <summary>
		/// Unlock chain: speed is always upgradable, power unlocks once speed is above 1, coins
		/// once power is above 1, offline once coins is above 1. Example: speed 3 and power 1
		/// unlock speed and power only. When offline unlocks, needCheckTagStatu turns false and
		/// later calls only return.
		/// </summary>
		void CheckTagStatu()
		{
			if (!needCheckTagStatu)
			{
				return;
			}

			speedUpgradeItem.CurItemCanUpgrade = true;
			if (MonoSingleton<CNBData.BelmeRixData>.Instance.CurSpeedLevel > 1)
			{
				powerUpgradeItem.CurItemCanUpgrade = true;
				if (MonoSingleton<CNBData.BelmeRixData>.Instance.CurPowerLevel > 1)
				{
					coinsUpgradeItem.CurItemCanUpgrade = true;
					if (MonoSingleton<CNBData.BelmeRixData>.Instance.CurCoinLevel > 1)
					{
						offlineUpgradeItem.CurItemCanUpgrade = true;
						needCheckTagStatu = false;
					}
				}
			}
			RefreshAllItemUI();
		}
	}
}
