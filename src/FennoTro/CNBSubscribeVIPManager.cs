/*
 * Decides when the VIP subscription window and the daily reward window are queued on the main
 * view, keeps per-day VIP counters, and tracks whether the player is subscribed. It waits for two
 * inputs, the remote config from InitRemoteConfig and the server time from SetCurrentTime, and
 * whichever arrives second runs the queueing. Persistent values go through CNBPrefsHelper under
 * string keys, while the subscription flag lives only in memory. Setting IsSubscribing also
 * unlocks or removes the VIP cannon skin and fires OnSubscriptionStatuChange.
 */
using GiftClient;
using System;
using System.Runtime.CompilerServices;

namespace FennoTro
{
	public class CNBSubscribeVIPManager : MonoSingleton<CNBSubscribeVIPManager>
	{
		private const string CNB_LAST_OPEN_VIP_TIP = "CNB_LAST_OPEN_VIP_TIP";

		private const string CNB_VIP_DAILY_REVIVAL_TIMES = "CNB_VIP_DAILY_REVIVAL_TIMES";

		private const string CNB_POPUP_VIP_WINDOW_IN_DEAD_TIMES = "CNB_POPUP_VIP_WINDOW_IN_DEAD_TIMES";

		private const string CNB_VIP_FIRST_DISPLAY_UI = "CNB_VIP_FIRST_UI";

		private const string CNB_IS_CLICK_CANCEL_IN_IAP_STORE = "CNB_IS_CLICK_CANCEL_IN_IAP_STORE";

		public const string CNBVipWidgetPrefabPath = "VIP/CNBVIPWidget";

		private const int DailyEnterTimesLimit = 2;

		/// <summary>
		/// Local time for the current user: server UTC plus the user's timezone hours, set in
		/// SetCurrentTime and compared against the last reset stamp.
		/// </summary>
		private DateTime curDateTime;

		/// <summary>
		/// Hour of the local day at which daily VIP data rolls over.
		/// </summary>
		private int DailyRefreshTime = 8;

		/// <summary>
		/// Stays false until a remote config with a VIP section arrives, which keeps the widget
		/// hidden and blocks every daily refresh check.
		/// </summary>
		private bool vipEnable;

		private bool _isSubscribing;

		/// <summary>
		/// Set once the daily reward window is queued, so later runs of the queueing order in this
		/// manager's lifetime do not queue it again.
		/// </summary>
		private bool DailyRewardHadEnqueue;

		public bool HasInitRemoteConfig;

		private bool HasGetCurTime;

		public int VipCannonID = 200;

		/// <summary>
		/// Seconds left until the next UTC midnight, kept current by the CountDownUtil ticks.
		/// </summary>
		public long TodayRemindTime = -1L;

		public int VipRewardCoinCount = 2000;

		public int VipRewardDiamondCount = 20;

		public Action<bool> OnSubscriptionStatuChange;

		public CountDownUtil CountDownUtil;

		public bool IsDiscount;

		public int VipEachGameRevivalTimes = 2;

		public string VipWeekOriginalPrice = "$7.99";

		public string VipMonthOriginalPrice = "$19.99";

		public string VipYearOriginalPrice = "$99.99";

		public string VipWeakPriceOff = "60%";

		public string VipMonthPriceOff = "60%";

		public string VipYearPriceOff = "60%";

		public int VipDailyRevivalDefaultTimes = 3;

		public bool IsClickCancelInIapStore
		{
			get
			{
				return GetValue("CNB_IS_CLICK_CANCEL_IN_IAP_STORE", defaultValue: false);
			}
			set
			{
				SaveValue("CNB_IS_CLICK_CANCEL_IN_IAP_STORE", value);
			}
		}

		public bool IsSubscribing
		{
			get
			{
				return _isSubscribing;
			}
			// Order matters: the skin unlock or removal runs before listeners hear of the change,
			// so they see the updated skin state.
			set
			{
				_isSubscribing = value;
				ChangeVipCannonStatu(value);
				if (OnSubscriptionStatuChange != null)
				{
					OnSubscriptionStatuChange(value);
				}
			}
		}

		public bool IsFirstDisplayUI
		{
			get
			{
				return GetValue("CNB_VIP_FIRST_UI", defaultValue: true);
			}
			set
			{
				SaveValue("CNB_VIP_FIRST_UI", value);
			}
		}

		/// <summary>
		/// Stored as a string of UTC seconds; the default "0" reads as the epoch, so the first
		/// refresh check passes because its year is earlier and far more than eight hours have
		/// passed.
		/// </summary>
		private string lastOpenVipTipTime
		{
			get
			{
				return GetValue("CNB_LAST_OPEN_VIP_TIP", "0");
			}
			set
			{
				SaveValue("CNB_LAST_OPEN_VIP_TIP", value);
			}
		}

		public int vipDailyRevivalTimes
		{
			get
			{
				return GetValue("CNB_VIP_DAILY_REVIVAL_TIMES", VipDailyRevivalDefaultTimes);
			}
			set
			{
				SaveValue("CNB_VIP_DAILY_REVIVAL_TIMES", value);
			}
		}

		public int PopupVipWindowInDeadTimes
		{
			get
			{
				return GetValue("CNB_POPUP_VIP_WINDOW_IN_DEAD_TIMES", popupVipWindowInDeadDefaultTimes);
			}
			set
			{
				SaveValue("CNB_POPUP_VIP_WINDOW_IN_DEAD_TIMES", value);
			}
		}

		/// <summary>
		/// Number that PopupVipWindowInDeadTimes returns to on each daily reset.
		/// </summary>
		private int popupVipWindowInDeadDefaultTimes
		{
			get;
			set;
		} = 3;


		/// <summary>
		/// Copies the VIP settings from the remote config. If the config has no VIP section,
		/// nothing changes and HasInitRemoteConfig stays false.
		/// </summary>
		public void InitRemoteConfig()
		{
			GiftMiscConfig.SubscribeVipConfig subscribe_vip_config = Singleton<GiftConfigCache>.Instance.RemoteConfig.misc_config.subscribe_vip_config;
			if (subscribe_vip_config != null)
			{
				vipEnable = subscribe_vip_config.enable;
				IsDiscount = subscribe_vip_config.discounting;
				VipDailyRevivalDefaultTimes = subscribe_vip_config.daily_revival_times;
				VipEachGameRevivalTimes = subscribe_vip_config.each_game_revival_times;
				VipRewardCoinCount = subscribe_vip_config.vip_reward_coin_count;
				VipRewardDiamondCount = subscribe_vip_config.vip_reward_diamond_count;
				VipWeekOriginalPrice = subscribe_vip_config.vip_week_original_price;
				VipMonthOriginalPrice = subscribe_vip_config.vip_month_original_price;
				VipYearOriginalPrice = subscribe_vip_config.vip_year_original_price;
				VipWeakPriceOff = subscribe_vip_config.vip_week_price_off;
				VipMonthPriceOff = subscribe_vip_config.vip_month_price_off;
				VipYearPriceOff = subscribe_vip_config.vip_year_price_off;
				HasInitRemoteConfig = true;
				if (HasGetCurTime && HasInitRemoteConfig)
				{
					SubscribeAndDailyRewardOpenOrder();
				}
				// The reset must follow the queueing above, because VipViewEnqueue reads the old
				// reset stamp; once it is reset, the check stays false until the next refresh
				// hour.
				if (CheckVipDailyRefreshTime())
				{
					ResetDailyData();
				}
			}
		}

		/// <summary>
		/// Shows the widget only when VIP is enabled, the config is loaded, the player is not
		/// subscribed, and the main view has been entered more than once.
		/// </summary>
		public bool CanShowVipWidget()
		{
			if (!vipEnable)
			{
				return false;
			}
			return !IsSubscribing && HasInitRemoteConfig && Singleton<CNBData.CNBDataMananger>.Instance.EnterMainViewTimes > 1;
		}

		public bool CanShowVipCannonInStore()
		{
			return vipEnable;
		}

		/// <summary>
		/// utcTime is in milliseconds. TodayRemindTime uses raw UTC, so at 22:30:00 UTC it is 86400
		/// - 81000 = 5400 seconds.
		/// </summary>
		public void SetCurrentTime(long utcTime)
		{
			curDateTime = TimeUtils.ConvertUTCSecondToDateTime(utcTime / 1000).AddHours(Singleton<GiftUserInfoCache>.Instance.CurrentUser.timezone);
			HasGetCurTime = true;
			DateTime dateTime = TimeUtils.ConvertUTCSecondToDateTime(utcTime / 1000);
			TodayRemindTime = 86400 - (dateTime.Hour * 3600 + dateTime.Minute * 60 + dateTime.Second);
			// Only the first call creates the countdown. When it ends, it restarts at a full 86400
			// seconds, and each tick updates TodayRemindTime.
			if (CountDownUtil == null)
			{
				CountDownUtil = base.gameObject.AddComponent<CountDownUtil>();
				CountDownUtil.OnCountDownFinish = (Action)Delegate.Combine(CountDownUtil.OnCountDownFinish, (Action)delegate
				{
					CountDownUtil.StartCountDown(86400L);
				});
				CountDownUtil.OnCountDown = (Action<long>)Delegate.Combine(CountDownUtil.OnCountDown, (Action<long>)delegate (long remind)
				{
					TodayRemindTime = remind;
				});
				CountDownUtil.StartCountDown(TodayRemindTime);
			}
			if (HasGetCurTime && HasInitRemoteConfig)
			{
				SubscribeAndDailyRewardOpenOrder();
			}
			if (CheckVipDailyRefreshTime())
			{
				ResetDailyData();
			}
		}

		/// <summary>
		/// Sums the four current upgrade costs. If half the sum is above the configured reward, it
		/// pays double the sum. With 1000 configured and costs summing to 3000, 1500 &gt; 1000
		/// gives 6000; a sum of 1500 gives 750, so 1000 is paid.
		/// </summary>
		public int GetVipRewardCoinCount()
		{
			int upgradeCosts = Singleton<CNBData.CNBUpgradeManager>.Instance.CurCoinCost() + Singleton<CNBData.CNBUpgradeManager>.Instance.CurOfflineCost() + Singleton<CNBData.CNBUpgradeManager>.Instance.CurSpeedCost() + Singleton<CNBData.CNBUpgradeManager>.Instance.CurPowerCost();
			if (upgradeCosts / 2 > VipRewardCoinCount)
			{
				return upgradeCosts * 2;
			}
			return VipRewardCoinCount;
		}

		public int GetVipRewardDiamondCount()
		{
			return VipRewardDiamondCount;
		}

		/// <summary>
		/// Returns whether a daily refresh is due, measured from the stored stamp. With
		/// noCheckEnterTimes false, it also requires at least two game entries on the current day.
		/// </summary>
		private bool CheckVipDailyRefreshTime(bool noCheckEnterTimes = true)
		{
			if (!vipEnable)
			{
				return false;
			}
			int enterTimes = Singleton<CNBData.CNBDataMananger>.Instance.CurReallyDayEnterGameTimes;
			if (noCheckEnterTimes)
			{
				enterTimes = 2;
			}
			if (enterTimes < 2)
			{
				return false;
			}
			DateTime d = TimeUtils.ConvertUTCSecondToDateTime(Convert.ToInt64(lastOpenVipTipTime));
			// An earlier year counts as due only when more than DailyRefreshTime hours have
			// passed, so a reset at 23:00 on the last day of the year is not due again at 01:00.
			if (curDateTime.Year > d.Year && TimeUtils.ConvertDateTimeToUTC(curDateTime) - Convert.ToInt64(lastOpenVipTipTime) > 3600 * DailyRefreshTime)
			{
				return true;
			}
			if (curDateTime.Year != d.Year)
			{
				return false;
			}
			// A gap of two or more days within the same year is always due.
			if (curDateTime.DayOfYear - d.DayOfYear > 1)
			{
				return true;
			}
			// Next day counts once the local hour reaches DailyRefreshTime, or at once if the last
			// reset was before that hour. With 8, a reset at 23:00 is refreshed again at 08:00 the
			// next day, not at midnight.
			if (curDateTime.DayOfYear - d.DayOfYear == 1 && (curDateTime.Hour >= DailyRefreshTime || d.Hour < DailyRefreshTime))
			{
				return true;
			}
			// On the same day, the refresh is due only when the last reset was before the refresh
			// hour and the current hour has reached it.
			if (curDateTime.DayOfYear == d.DayOfYear && curDateTime.Hour >= DailyRefreshTime && d.Hour < DailyRefreshTime)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Stamps the current local time as the last reset and restores the revival and death-popup
		/// counters to their defaults.
		/// </summary>
		public void ResetDailyData()
		{
			lastOpenVipTipTime = TimeUtils.ConvertDateTimeToUTC(curDateTime).ToString();
			vipDailyRevivalTimes = VipDailyRevivalDefaultTimes;
			PopupVipWindowInDeadTimes = popupVipWindowInDeadDefaultTimes;
		}

		/// <summary>
		/// Chooses which window goes first. A subscriber gets the VIP view and then the daily
		/// reward, with no entry count check. On the first display, the VIP view comes first and
		/// the daily reward keeps its entry check. Otherwise the daily reward comes first, and the
		/// VIP view needs two entries today.
		/// </summary>
		private void SubscribeAndDailyRewardOpenOrder()
		{
			if (IsSubscribing)
			{
				VipViewEnqueue();
				DailyRewardViewEnqueue(noCheckEnterTimes: true);
			}
			else if (IsFirstDisplayUI)
			{
				VipViewEnqueue();
				DailyRewardViewEnqueue();
			}
			else
			{
				DailyRewardViewEnqueue(noCheckEnterTimes: true);
				VipViewEnqueue(noCheckEnterTimes: false);
			}
		}

		private void VipViewEnqueue(bool noCheckEnterTimes = true)
		{
			// A cancel in the store forces the view back into the queue for a non-subscriber, even
			// when no daily refresh is due.
			if (CheckVipDailyRefreshTime(noCheckEnterTimes) || (IsClickCancelInIapStore && !_isSubscribing))
			{
				MonoSingleton<CNBMainViewWindowQueue>.Instance.EnQueue(WindowType.VipSubscribeView);
			}
		}

		private void DailyRewardViewEnqueue(bool noCheckEnterTimes = false)
		{
			// Queues the reward only when the daily manager allows it, this manager has not queued
			// it, and the daily manager has not already queued it itself.
			if (MonoSingleton<CNBData.CNBDailyFunctionDataManager>.Instance.CanShowDailyReward(noCheckEnterTimes) && !DailyRewardHadEnqueue && !MonoSingleton<CNBData.CNBDailyFunctionDataManager>.Instance.HasShowDailyRewardInWindowQueue)
			{
				MonoSingleton<CNBMainViewWindowQueue>.Instance.EnQueue(WindowType.DailyReward);
				DailyRewardHadEnqueue = true;
			}
		}

		private void ChangeVipCannonStatu(bool isSubscribing)
		{
			if (isSubscribing)
			{
				Singleton<CNBSkinManager>.Instance.AddUnlockedSkinName(VipCannonID);
			}
			else
			{
				Singleton<CNBSkinManager>.Instance.RemoveUnlockedVipSkin(VipCannonID);
			}
		}

		/// <summary>
		/// Reads and writes go through CNBPrefsHelper, so the values persist beyond this instance.
		/// </summary>
		private void SaveValue<T>(string key, T value)
		{
			Singleton<CNBData.CNBPrefsHelper>.Instance.SaveValue(key, value);
		}

		private T GetValue<T>(string key, T defaultValue)
		{
			return Singleton<CNBData.CNBPrefsHelper>.Instance.GetValue(key, defaultValue);
		}
	}
}
