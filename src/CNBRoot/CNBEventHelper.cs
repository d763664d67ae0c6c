/*
 * Connects the interstitial ad callbacks of GiftInterstitialHelper to event tracking. InitEvent
 * assigns all six handlers and must run before any callback is expected. The five lifecycle
 * handlers (request, fill, fill failure, impression, click) report to XiEventTracker under the
 * interstitials format, and the generic handler forwards to EventLogger.
 */
using CNBEventLgger;
using GiftClient;
using GiftInterstitialAds;
using XiEventSystem;

namespace CNBRoot
{
	public class CNBEventHelper : Singleton<CNBEventHelper>
	{
		public void InitEvent()
		{
			// Plain assignment replaces any handler set earlier, so calling InitEvent twice still
			// leaves one handler per callback.
			GiftInterstitialHelper.Instance.InterstitialEventLogger = InterstitialEventLogger;
			GiftInterstitialHelper.Instance.InterstitialRequestXiLogger = InterstitialRequestXiLogger;
			GiftInterstitialHelper.Instance.InterstitialFillOKXiLogger = InterstitialFillOKXiLogger;
			GiftInterstitialHelper.Instance.InterstitialFillFailXiLogger = InterstitialFillFailXiLogger;
			GiftInterstitialHelper.Instance.InterstitialImpressionXiLogger = InterstitialImpressionXiLogger;
			GiftInterstitialHelper.Instance.InterstitialClickXiLogger = InterstitialClickXiLogger;
		}

		private void InterstitialClickXiLogger(string platform, string placementkey, string placementid)
		{
			// The platform string must match an XiEventAdPlatformEnum member name exactly,
			// including case, or Enum.Parse throws ArgumentException; the same holds for each
			// lifecycle handler below.
			Singleton<XiEventTracker>.Instance.TrackAdSDKInternalEvent(XiEventAdSDKInternalEventEnum.click, XiAdFormatNameEnum.interstitials, (XiEventAdPlatformEnum)System.Enum.Parse(typeof(XiEventAdPlatformEnum), platform), placementkey, placementid, null);
		}

		private void InterstitialImpressionXiLogger(string platform, string placementkey, string placementid)
		{
			Singleton<XiEventTracker>.Instance.TrackAdSDKInternalEvent(XiEventAdSDKInternalEventEnum.impression, XiAdFormatNameEnum.interstitials, (XiEventAdPlatformEnum)System.Enum.Parse(typeof(XiEventAdPlatformEnum), platform), placementkey, placementid, null);
		}

		private void InterstitialFillFailXiLogger(string platform, string placementkey, string placementid, string errorcode, string errormsg)
		{
			// errormsg goes in the message slot; the event has no slot for errorcode.
			Singleton<XiEventTracker>.Instance.TrackAdSDKInternalEvent(XiEventAdSDKInternalEventEnum.fill_failed, XiAdFormatNameEnum.interstitials, (XiEventAdPlatformEnum)System.Enum.Parse(typeof(XiEventAdPlatformEnum), platform), placementkey, placementid, errormsg);
		}

		private void InterstitialFillOKXiLogger(string platform, string placementkey, string placementid)
		{
			Singleton<XiEventTracker>.Instance.TrackAdSDKInternalEvent(XiEventAdSDKInternalEventEnum.fill, XiAdFormatNameEnum.interstitials, (XiEventAdPlatformEnum)System.Enum.Parse(typeof(XiEventAdPlatformEnum), platform), placementkey, placementid, null);
		}

		private void InterstitialRequestXiLogger(string platform, string placementkey, string placementid)
		{
			Singleton<XiEventTracker>.Instance.TrackAdSDKInternalEvent(XiEventAdSDKInternalEventEnum.request, XiAdFormatNameEnum.interstitials, (XiEventAdPlatformEnum)System.Enum.Parse(typeof(XiEventAdPlatformEnum), platform), placementkey, placementid, null);
		}

		/// <summary>
		/// Only eventname and the first key/value pair are forwarded; key2 and value2 are not
		/// passed on.
		/// </summary>
		private void InterstitialEventLogger(string eventname, string key1, string value1, string key2, string value2)
		{
			Singleton<EventLogger>.Instance.LogEvent(eventname, key1, value1, null);
		}
	}
}
