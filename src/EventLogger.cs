/*
 * Fans analytics calls out to a list of pluggable IEventLogger back ends and also counts
 * ad-campaign milestones. Callers register back ends through AddEventLogger, then call LogEvent,
 * calEvent or the game-track methods. Each of these writes a debug line and forwards the call to
 * every registered logger in registration order. The ad helpers build strings from place,
 * placement and platform, tag the key with the label from UTString, and may also report to
 * XiEventTracker and queue a milestone count. Milestones are counted per event in PlayerPrefs and
 * sent either through a reflected FacebookInit.LogAppEvent method or, failing that, as JSON
 * through MessageToNativeBridge.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GiftClient;
using LitJson;
using UnityEngine;
using XiEventSystem;

public class EventLogger : Singleton<EventLogger>
{
	/// <summary>
	/// Back ends in registration order; every broadcast walks this list, so with none registered an
	/// event only reaches the debug log.
	/// </summary>
	private List<IEventLogger> EventLoggers = new List<IEventLogger>();
	/// <summary>
	/// Maps the current user's short ut code to the label prefixed to ad event keys; filled once in
	/// the constructor.
	/// </summary>
	private Dictionary<string, string> utMap = new Dictionary<string, string>();
	/// <summary>
	/// Starts true and is cleared when the reflection lookup fails; once false, the lookup is not
	/// tried again for this instance.
	/// </summary>
	private bool mCanUnityFacebook = true;
	/// <summary>
	/// Reflected target and method are cached after the first successful lookup, so later milestone
	/// events skip reflection.
	/// </summary>
	private object mFBEventObject;
	private MethodInfo mFBEventMethod;
	/// <summary>
	/// One-element argument array reused for every Invoke; its slot is overwritten with the event
	/// name before each call.
	/// </summary>
	private object[] mFBEventParameter = new object[1];

	private static string AdCampaignSupportEventMessage = "unity_ad_campaign_support_event";
	/// <summary>
	/// Prefix of the per-event PlayerPrefs counter keys, e.g.
	/// "AdCampaignEventTimesKey_watch_video".
	/// </summary>
	private static string AdCampaignEventTimesKey = "AdCampaignEventTimesKey";

	/// <summary>
	/// Threshold lists: a milestone event is sent only when the running count for its event equals
	/// one of these values.
	/// </summary>
	private List<int> mPlayGameTimesConfig = new List<int>()
	{
		5, 10, 20, 30
	};

	private List<int> mWatchVideoTimesConfig = new List<int>()
	{
		1, 2, 3, 5
	};

	private List<int> mInterstitialImpressionConfig = new List<int>()
	{
		5, 8, 10, 15
	};

	private List<int> mInterstitialClickConfig = new List<int>()
	{
		1, 2, 3
	};

	public EventLogger()
	{
		utMap["g"] = "good_user";
		utMap["m"] = "money_user";
		// Both "m" and "m2" resolve to the same label.
		utMap["m2"] = "money_user";
		utMap["l"] = "lady_user";
	}

	/// <summary>
	/// A null or empty ut, or a code missing from utMap, yields "unknown"; e.g. ut "m2" gives
	/// "money_user" and ut "x" gives "unknown".
	/// </summary>
	public string UTString()
	{
		GiftUser user = GiftUserInfoCache.Instance.CurrentUser;
		string utString = null;
		if (!string.IsNullOrEmpty(user.ut))
		{
			utMap.TryGetValue(user.ut, out utString);
		}
		return utString ?? "unknown";
	}

	/// <summary>
	/// Each call adds a fresh instance, so registering the same type twice delivers every event
	/// twice.
	/// </summary>
	public void AddEventLogger<T>() where T : IEventLogger, new()
	{
		T logger = new T();
		EventLoggers.Add(logger);
	}

	/// <summary>
	/// With logOnlyOnceKey set, the event is sent once per device: GetInt returns 0 for a missing
	/// key, so the first call passes, stores 1 and saves at once, and later calls (even in later
	/// sessions) return early.
	/// </summary>
	public void LogEvent(string eventName, string key, string value, string logOnlyOnceKey = null)
	{
		if (logOnlyOnceKey != null)
		{
			int logged = PlayerPrefs.GetInt(logOnlyOnceKey);
			if (logged == 1)
			{
				return;
			}
			PlayerPrefs.SetInt(logOnlyOnceKey, 1);
			PlayerPrefs.Save();
		}
		Debug.Log(string.Format("EventLogger: {0}, key:{1}, value:{2}", eventName, key, value));
		_logEvent(eventName, key, value);
	}

	//分类统计
	public void calEvent(string eventName, string key, string value, int number, string logOnlyOnceKey = null)
	{
		if (logOnlyOnceKey != null)
		{
			int logged = PlayerPrefs.GetInt(logOnlyOnceKey);
			if (logged == 1)
			{
				return;
			}
			PlayerPrefs.SetInt(logOnlyOnceKey, 1);
			PlayerPrefs.Save();
		}
		Debug.Log(string.Format("EventLogger: {0}, key:{1}, value:{2}, number:{3}", eventName, key, value, number));
		_calEvent(eventName, key, value, number);
	}

	/// <summary>
	/// There is no exception handling here, so a back end that throws stops the loop and the
	/// loggers after it never receive the event.
	/// </summary>
	private void _logEvent(string eventName, string key, string value)
	{
		foreach (IEventLogger eventLogger in EventLoggers)
		{
			eventLogger.LogEvent(eventName, key, value);
		}
	}
	//分类统计实现
	private void _calEvent(string eventName, string key, string value, int number)
	{
		foreach (IEventLogger eventLogger in EventLoggers)
		{
			eventLogger.calEvent(eventName, key, value, number);
		}
	}

	/// <summary>
	/// Returns whether the reflected route is usable, resolving it on first use; success caches
	/// instance and method, while a null instance or a missing method leaves the flag false and
	/// every later call only logs a debug line.
	/// </summary>
	private bool mPrepareForFacebookEventContext()
	{
		if (mCanUnityFacebook)
		{
			if (mFBEventObject == null || mFBEventMethod == null)
			{
				Type type = Type.GetType("FacebookInit");
				object instance = Activator.CreateInstance(type);
				if (instance == null)
				{
					mCanUnityFacebook = false;
				}
				else
				{
					Type[] facebookMethodArguments = { typeof(string) };
					// The lookup matches only a LogAppEvent overload that takes exactly one
					// string.
					MethodInfo methodInfo = type.GetMethod("LogAppEvent", facebookMethodArguments);
					if (methodInfo != null)
					{
						mFBEventMethod = methodInfo;
						mFBEventObject = instance;
						mCanUnityFacebook = true;
					}
					else
					{
						mCanUnityFacebook = false;
					}
				}
			}
		}
		else
		{
			Debug.Log("Cannot log event using unity facebook");
		}
		return mCanUnityFacebook;
	}

	private string mEventTimesKey(string supportEvent)
	{
		return string.Format("{0}_{1}", AdCampaignEventTimesKey, supportEvent);
	}

	/// <summary>
	/// Counts every call for supportEvent and sends "&lt;supportEvent&gt;_&lt;count&gt;" when the
	/// count is in times, or on every call when times is null; e.g. with 5, 10, 20, 30 the fifth
	/// play_game call sends "play_game_5" and the sixth only stores 6.
	/// </summary>
	public void LogAdCampaignSupportEvent(string supportEvent, List<int> times = null)
	{
		if (string.IsNullOrEmpty(supportEvent))
		{
			return;
		}

		string timesKey = mEventTimesKey(supportEvent);
		// The counter is bumped and stored before the threshold check, so calls that send nothing
		// still advance it, and the count carries across sessions through PlayerPrefs.
		int currEventTimes = PlayerPrefs.GetInt(timesKey, 0);
		currEventTimes = currEventTimes + 1;
		PlayerPrefs.SetInt(timesKey, currEventTimes);

		if (times != null && !times.Contains(currEventTimes))
		{
			return;
		}
		string eventName = string.Format("{0}_{1}", supportEvent, currEventTimes);

		// The reflected method is preferred; native code receives the event only when it cannot be
		// used.
		if (mPrepareForFacebookEventContext())
		{
			mFBEventParameter[0] = eventName;
			mFBEventMethod.Invoke(mFBEventObject, mFBEventParameter);
		}
		else
		{
			// The fallback payload carries just the event_name field.
			JsonData data = new JsonData();
			data["event_name"] = eventName;
			MessageToNativeBridge.SendMessageToNative(AdCampaignSupportEventMessage, data.ToJson());
		}
	}

	/// <summary>
	/// These wrappers each bind an event name to its threshold list; any platform or game argument
	/// is not passed along.
	/// </summary>
	public void LogAdCampaignSupportEventPlayGame(string game)
	{
		LogAdCampaignSupportEvent("play_game", mPlayGameTimesConfig);
	}

	public void LogAdCampaignSupportEventWatchVideo()
	{
		LogAdCampaignSupportEvent("watch_video", mWatchVideoTimesConfig);
	}

	public void LogAdCampaignSupportEventInterstitialRegister()
	{
		LogAdCampaignSupportEvent("interstitial_imp", mInterstitialImpressionConfig);
	}

	public void LogAdCampaignSupportEventInterstitialClick()
	{
		LogAdCampaignSupportEvent("click_interstitial", mInterstitialClickConfig);
	}

	public void LogAdCampaignSupportEventNativeAdClick(string platform)
	{
		LogAdCampaignSupportEvent("click_ad", mInterstitialClickConfig);
	}

	/// <summary>
	/// Each game-track method logs and then forwards its arguments unchanged; IOSEventLogger
	/// ignores them, and UmengEventLogger passes them on only once configured.
	/// </summary>
	public void SetUserLevel(int level)
	{
		Debug.Log(string.Format("[EventLogger_GameTrack]-SetUserLevel: level->{0}", level));

		foreach (IEventLogger eventLogger in EventLoggers)
		{
			eventLogger.SetUserLevel(level);
		}
	}

	public void OnStartGameLevel(string level)
	{
		Debug.Log(string.Format("[EventLogger_GameTrack]-OnStartGameLevel: level->{0}", level));

		foreach (IEventLogger eventLogger in EventLoggers)
		{
			eventLogger.OnStartGameLevel(level);
		}
	}

	public void OnFinishGameLevel(string level)
	{
		Debug.Log(string.Format("[EventLogger_GameTrack]-OnFinishGameLevel: level->{0}", level));

		foreach (IEventLogger eventLogger in EventLoggers)
		{
			eventLogger.OnFinishGameLevel(level);
		}
	}

	public void OnFailGameLevel(string level)
	{
		Debug.Log(string.Format("[EventLogger_GameTrack]-OnFailGameLevel: level->{0}", level));

		foreach (IEventLogger eventLogger in EventLoggers)
		{
			eventLogger.OnFailGameLevel(level);
		}
	}

	public void OnGameBuy(string item, int number, double price)
	{
		Debug.Log(String.Format("[EventLogger_GameTrack]-OnGameBuy: item->{0}, number->{1}, price->{2}", item, number, price));

		foreach (IEventLogger eventLogger in EventLoggers)
		{
			eventLogger.OnGameBuy(item, number, price);
		}

	}

	public void OnGameUse(string item, int number, double price)
	{
		Debug.Log(String.Format("[EventLogger_GameTrack]-OnGameUse: item->{0}, number->{1}, price->{2}", item, number, price));

		foreach (IEventLogger eventLogger in EventLoggers)
		{
			eventLogger.OnGameUse(item, number, price);
		}

	}

	public void OnGamePay(double money, double coin, int source)
	{
		Debug.Log(String.Format("[EventLogger_GameTrack]-OnGamePay: money->{0}, coin->{1}, source->{2}", money, coin, source));

		foreach (IEventLogger eventLogger in EventLoggers)
		{
			eventLogger.OnGamePay(money, coin, source);
		}

	}

	public void OnGameBonus(double price, int trigger, int num = 0, string item = null)
	{
		Debug.Log(String.Format("[EventLogger_GameTrack]-OnGameBonus: price->{0}, trigger->{1}, num->{2}, item->{3}", price, trigger, num, item));

		foreach (IEventLogger eventLogger in EventLoggers)
		{
			eventLogger.OnGameBonus(price, trigger, num, item);
		}

	}

	/// <summary>
	/// A null game is dropped entirely; the milestone count goes through
	/// UnityMainThreadDispatcher's queue, while the play_game event is logged inline straight away.
	/// </summary>
	public void LogPlayGame(string game)
	{
		if (game != null)
		{
			UnityMainThreadDispatcher.Instance.Enqueue(() =>
			{
				LogAdCampaignSupportEventPlayGame(game);
			});

			this.LogEvent("play_game", "gameinfo", game);
		}
	}

	public void LogClickNativeAd(string platform, string place, string placementKey, string placementId)
	{
		// The two strings differ only in placementKey versus placementId; e.g. place "home", key
		// "k1", platform "P" gives "click_home_k1_P" under the key "<label>_keyinfo".
		string keyString = $"click_{place}_{placementKey}_{platform}";
		string idString = $"click_{place}_{placementId}_{platform}";
		LogEvent("native_ad_action", UTString() + "_keyinfo", keyString);
		LogEvent("native_ad_action", UTString() + "_idinfo", idString);

		// Enum.Parse needs platform to be an exact XiEventAdPlatformEnum member name or it throws,
		// and the milestone below is then never queued.
		XiEventTracker.Instance.TrackAdEvent(XiMonetizationEventEnum.ad_click, (XiEventAdPlatformEnum) Enum.Parse(typeof(XiEventAdPlatformEnum), platform), placementKey, placementId, place);

		UnityMainThreadDispatcher.Instance.Enqueue(() =>
		{
			LogAdCampaignSupportEventNativeAdClick(platform);
		});
	}

	/// <summary>
	/// Closing only writes the two LogEvent entries, with no tracker call and no milestone.
	/// </summary>
	public void LogCloseNativeAd(string platform, string place, string placementKey, string placementId)
	{
		string keyString = $"close_{place}_{placementKey}_{platform}";

		string idString = $"close_{place}_{placementId}_{platform}";
		LogEvent("native_ad_action", UTString() + "_keyinfo", keyString);
		LogEvent("native_ad_action", UTString() + "_idinfo", idString);
	}

	public void LogRegisterNativeAd(string platform, string place, string placementKey, string placementId)
	{
		// Registration strings carry no "click_" prefix, and the tracker receives ad_imp rather
		// than ad_click.
		string idString = $"{place}_{placementId}_{platform}";
		string keyString = $"{place}_{placementKey}_{platform}";
		LogEvent("native_ad_register", UTString() + "_keyinfo", keyString);
		LogEvent("native_ad_register", UTString() + "_idinfo", idString);

		XiEventTracker.Instance.TrackAdEvent(XiMonetizationEventEnum.ad_imp, (XiEventAdPlatformEnum) Enum.Parse(typeof(XiEventAdPlatformEnum), platform), placementKey, placementId, place);
	}

	/// <summary>
	/// Banner clicks and registrations only go through LogEvent.
	/// </summary>
	public void LogClickStandardBanner(string platform, string place, string placementKey, string placementId)
	{
		string keyString = $"click_{place}_{placementKey}_{platform}";
		string idString = $"click_{place}_{placementId}_{platform}";
		LogEvent("banner_action", UTString() + "_keyinfo", keyString);
		LogEvent("banner_action", UTString() + "_idinfo", idString);
	}

	public void LogRegisterStandardBanner(string platform, string place, string placementKey, string placementId)
	{
		string idString = $"{place}_{placementId}_{platform}";
		string keyString = $"{place}_{placementKey}_{platform}";
		LogEvent("banner_register", UTString() + "_keyinfo", keyString);
		LogEvent("banner_register", UTString() + "_idinfo", idString);
	}

		/// <summary>
		/// The key here has no user-type label, unlike the ad action methods.
		/// </summary>
		public void LogVideoDidLoad(string placementId, string platform, string result)
		{
			string idString = $"{placementId}_{platform}_{result}";
			LogEvent("video_load_result", "idinfo", idString);
		}
		
		public void LogVideoStatus(string place, bool ready)
		{
			// The ready flag is written as 1 or 0, e.g. place "shop" and ready true give "shop_1".
			string idString = $"{place}_{(ready ? 1 : 0)}";
			LogEvent("video_states", "resultinfo", idString);
		}

		public void LogWatchVideo(string platform, string placementId, string where)
		{
			string idString = $"{where}_{platform}_{placementId}";
			// The label is joined with a hyphen, "-keyinfo", not the underscore form the native-ad
			// and banner methods use, so the two key forms are distinct strings.
			LogEvent("watch_video", Singleton<EventLogger>.Instance.UTString() + "-keyinfo", idString);

			// The tracker receives the fixed string "global" in the placement-key position.
			XiEventTracker.Instance.TrackAdEvent(XiMonetizationEventEnum.video_imp, (XiEventAdPlatformEnum) Enum.Parse(typeof(XiEventAdPlatformEnum), platform), "global", placementId, where);

			// The method group is queued directly; it counts watch_video against the 1, 2, 3, 5
			// thresholds.
			UnityMainThreadDispatcher.Instance.Enqueue(LogAdCampaignSupportEventWatchVideo);
		}
		
		public  void LogInterstitialStatus(string place, bool ready)
		{
			string idString = $"{place}_{(ready ? 1 : 0)}";
			LogEvent("interstitial_imp_result", "resultinfo", idString);
		}
		
		/// <summary>
		/// The logged string uses placementId; placementKey is not part of it.
		/// </summary>
		public  void LogInterstitialDidImpression(string where, string placementKey, string placementId, string platform)
		{
			string idString = $"{where}_{placementId}_{platform}";
			LogEvent("interstitial_register", Singleton<EventLogger>.Instance.UTString() + "-idinfo", idString);

			XiEventTracker.Instance.TrackAdEvent(XiMonetizationEventEnum.interstitial_imp, (XiEventAdPlatformEnum) Enum.Parse(typeof(XiEventAdPlatformEnum), platform), "global", placementId, where);

			UnityMainThreadDispatcher.Instance.Enqueue(LogAdCampaignSupportEventInterstitialRegister);
		}

		/// <summary>
		/// Clicks are logged and counted as milestones but not reported to XiEventTracker.
		/// </summary>
		public  void LogDidClickInterstitial(string where, string placementKey, string placementId, string platform)
		{
			string keyString = $"click_{where}_{platform}";
			LogEvent("interstitial_action", Singleton<EventLogger>.Instance.UTString() + "-keyinfo", keyString);

			UnityMainThreadDispatcher.Instance.Enqueue(LogAdCampaignSupportEventInterstitialClick);
		}
		
		public  void LogDidCloseInterstitial(string where, string placementKey, string placementId, string platform)
		{
			string keyString = $"close_{where}_{platform}";
			LogEvent("interstitial_action", Singleton<EventLogger>.Instance.UTString() + "-keyinfo", keyString);
		}
	}
	
/// <summary>
/// Sends each LogEvent and calEvent to native code as a JSON message; the game-track hooks are
/// empty, so those calls have no effect here.
/// </summary>
public class IOSEventLogger : IEventLogger
{
	public void LogEvent(string eventName, string key, string value)
	{
		JsonData data = new JsonData();
		data["key"] = key;
		data["value"] = value;
		data["event_name"] = eventName;
		// Plain events go out as "unity_log_event"; calEvent uses "unity_cal_event" and adds a
		// count field.
		MessageToNativeBridge.SendMessageToNative("unity_log_event", data.ToJson());
	}

	public void calEvent(string eventName, string key, string value, int number)//分类统计
	{
		JsonData data = new JsonData();
		data["key"] = key;
		data["value"] = value;
		data["count"] = number;
		data["event_name"] = eventName;
		MessageToNativeBridge.SendMessageToNative("unity_cal_event", data.ToJson());
	}

	public void SetUserLevel(int level)
	{

	}

	public void OnStartGameLevel(string level)
	{

	}

	public void OnFinishGameLevel(string level)
	{

	}

	public void OnFailGameLevel(string level)
	{

	}

	public void OnGameBuy(string item, int number, double price)
	{

	}


	public void OnGameUse(string item, int number, double price)
	{

	}


	public void OnGamePay(double money, double coin, int source)
	{

	}

	public void OnGameBonus(double price, int trigger, int num = 0, string item = null)
	{

	}
}

/// <summary>
/// Forwards events to an implementation found by reflection, so this class builds whether or not
/// the UmengEventLoggerInternal type is present.
/// </summary>
public class UmengEventLogger : IEventLogger
{
	/// <summary>
	/// Static, so it is shared by every instance; while it is null, every forwarding method here
	/// returns without doing anything.
	/// </summary>
	private static IUmengEventLoggerInternal umengEventLoggerInternal;

	private static string UMENG_APP_KEY;
	private static string CHANNEL_ID;

	/// <summary>
	/// Must run before events can go anywhere; if the named type is not found or does not implement
	/// the interface, the field keeps its previous value (null on first call) and configuration is
	/// skipped.
	/// </summary>
	public static void ConfigUmeng(string appKey, string channelId = "default-channel", bool logEnabled = false)
	{
		UMENG_APP_KEY = appKey;
		CHANNEL_ID = channelId;

		// A bare type name makes Type.GetType search only the calling assembly and the core
		// library.
		Type type = Type.GetType("UmengEventLoggerInternal");
		if (type != null)
		{
			umengEventLoggerInternal = Activator.CreateInstance(type) as IUmengEventLoggerInternal;
		}
				
		if (umengEventLoggerInternal != null)
		{
			umengEventLoggerInternal.ConfigUmeng(UMENG_APP_KEY, CHANNEL_ID, logEnabled);
		}
	}

	public void LogEvent(string eventName, string key, string value)
	{
		// The single key/value pair is wrapped in a one-entry dictionary because the internal API
		// takes a map of pairs.
		Dictionary<string, string> pairs = new Dictionary<string, string>();
		pairs[key] = value;
		if (umengEventLoggerInternal != null)
		{
			umengEventLoggerInternal.LogEvent(eventName, pairs);
		}
	}

	public void calEvent(string eventName, string key, string value, int number)//分类统计
	{
		Dictionary<string, string> pairs = new Dictionary<string, string>();
		pairs[key] = value;
		if (umengEventLoggerInternal != null)
		{
			umengEventLoggerInternal.CalEvent(eventName, pairs, number);//分类统计
		}
	}

	/// <summary>
	/// The xiTrack methods have empty bodies, so calls to them do nothing.
	/// </summary>
	public void xiTrackFirstLaunch()
	{
	}

	public void xiTrackLaunch()
	{
	}

	public void xiTrackIAPPurchase(string productId, double price, string currency_code)
	{
	}
	
	public void xiTrackNativeAdsImpression(string platform, string place, string placementKey, string placementId)
	{
	}
	
	public void xiTrackNativeAdsClick(string platform, string place, string placementKey, string placementId)
	{
	}
	
	public void xiTrackInterstitialImpression(string platform, string where, string placementKey, string placementId)
	{
	}
	
	public void xiTrackWatchingVideo(string platform, string placementKey, string placementId)
	{
	}

	/// <summary>
	/// Game-track calls pass straight through to the reflected instance when it exists.
	/// </summary>
	public void SetUserLevel(int level)
	{
		if (umengEventLoggerInternal != null)
		{
			umengEventLoggerInternal.SetUserLevel(level);
		}
	}

	public void OnStartGameLevel(string level)
	{
		if (umengEventLoggerInternal != null)
		{
			umengEventLoggerInternal.OnStartGameLevel(level);
		}
	}

	public void OnFinishGameLevel(string level)
	{
		if (umengEventLoggerInternal != null)
		{
			umengEventLoggerInternal.OnFinishGameLevel(level);
		}
	}

	public void OnFailGameLevel(string level)
	{
		if (umengEventLoggerInternal != null)
		{
			umengEventLoggerInternal.OnFailGameLevel(level);
		}
	}

	public void OnGameBuy(string item, int number, double price)
	{
		if (umengEventLoggerInternal != null)
		{
			umengEventLoggerInternal.OnGameBuy(item, number, price);
		}
	}


	public void OnGameUse(string item, int number, double price)
	{
		if (umengEventLoggerInternal != null)
		{
			umengEventLoggerInternal.OnGameUse(item, number, price);
		}
	}


	public void OnGamePay(double money, double coin, int source)
	{
		if (umengEventLoggerInternal != null)
		{
			umengEventLoggerInternal.OnGamePay(money, coin, source);
		}
	}

	public void OnGameBonus(double price, int trigger, int num = 0, string item = null)
	{
		if (umengEventLoggerInternal != null)
		{
			umengEventLoggerInternal.OnGameBonus(price, trigger, num, item);
		}
	}
}
