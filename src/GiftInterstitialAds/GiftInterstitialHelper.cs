/*
 * Shows one AdColony interstitial per request. ShowInterstitial stores the zone, place and
 * callback, then logs and requests the ad. SDK events for that zone show the ad once it is filled
 * and end the request: a fill failure calls back false and the ad's close calls back true, while
 * opening and clicks only log. The SDK handlers are attached on the first request and stay
 * attached, and they act only while a request is pending for the event's zone.
 */
using System;
using AdColony;
using GiftUnityAdsHelper;

namespace GiftInterstitialAds
{
    /// <summary>
    /// Interstitials through AdColony: ShowInterstitial requests an ad in the given zone, shows it
    /// once filled and calls back when it closes (true) or fails to fill (false). The loggers, set
    /// by the game, hear each stage; one left null is skipped.
    /// </summary>
    public class GiftInterstitialHelper : Singleton<GiftInterstitialHelper>
    {
        /// <summary>
        /// Every Xi logger gets these two as its first arguments, then the zone id; the debug log
        /// uses Platform as its platform.
        /// </summary>
        private const string Platform = "adcolony";
        private const string PlacementKey = "global";

        /// <summary>
        /// Gets an event name, then the pairs "place" with the request's place and "platform" with
        /// Platform.
        /// </summary>
        public Action<string, string, string, string, string> InterstitialEventLogger;
        public Action<string, string, string> InterstitialRequestXiLogger;
        public Action<string, string, string> InterstitialFillOKXiLogger;
        public Action<string, string, string, string, string> InterstitialFillFailXiLogger;
        public Action<string, string, string> InterstitialImpressionXiLogger;
        public Action<string, string, string> InterstitialClickXiLogger;

        private bool listening;
        private string zoneId;
        private string place;
        /// <summary>
        /// Non-null only while a request is pending; zoneId and place describe that request.
        /// </summary>
        private Action<bool> callback;

        public void ShowInterstitial(string zoneId, string place, Action<bool> callback)
        {
            // The SDK events are static, so subscribing on each call would stack another set of
            // handlers per request.
            if (!listening)
            {
                listening = true;
                addListener();
            }
            // A call while a request is pending overwrites it, and the earlier callback is never
            // called.
            this.zoneId = zoneId;
            this.place = place;
            this.callback = callback;
            InterstitialRequestXiLogger?.Invoke(Platform, PlacementKey, zoneId);
            DebugEventLogManager.AddLog(new DebugLogModel(Platform, zoneId, AdLogStage.WillRequest, null, false));
            Ads.RequestInterstitialAd(zoneId, new AdOptions());
            DebugEventLogManager.AddLog(new DebugLogModel(Platform, zoneId, AdLogStage.DidRequest, null, false));
        }

        private bool isPending(string adZoneId)
        {
            return callback != null && adZoneId == zoneId;
        }

        private void finish(bool shown)
        {
            // The callback is cleared before it runs, so later events for the same ad are ignored
            // and a callback that starts a new request keeps its own callback.
            Action<bool> done = callback;
            callback = null;
            done(shown);
        }

        private void addListener()
        {
            Ads.OnRequestInterstitial += ad =>
            {
                if (!isPending(ad.ZoneId)) return;
                InterstitialFillOKXiLogger?.Invoke(Platform, PlacementKey, ad.ZoneId);
                DebugEventLogManager.AddLog(new DebugLogModel(Platform, ad.ZoneId, AdLogStage.LoadOK, null, false));
                // The filled ad is shown at once; nothing is kept for later.
                Ads.ShowAd(ad);
            };
            Ads.OnRequestInterstitialFailedWithZone += adZoneId =>
            {
                if (!isPending(adZoneId)) return;
                InterstitialFillFailXiLogger?.Invoke(Platform, PlacementKey, adZoneId, "no_fill", "load failed");
                DebugEventLogManager.AddLog(new DebugLogModel(Platform, adZoneId, AdLogStage.LoadFailed, "load failed", false));
                InterstitialEventLogger?.Invoke("interstitial_failed", "place", place, "platform", Platform);
                finish(false);
            };
            Ads.OnOpened += ad =>
            {
                if (!isPending(ad.ZoneId)) return;
                DebugEventLogManager.AddLog(new DebugLogModel(Platform, ad.ZoneId, AdLogStage.PlayOK, null, false));
                DebugEventLogManager.AddLog(new DebugLogModel(Platform, ad.ZoneId, AdLogStage.Impression, null, false));
                InterstitialImpressionXiLogger?.Invoke(Platform, PlacementKey, ad.ZoneId);
                InterstitialEventLogger?.Invoke("interstitial_show", "place", place, "platform", Platform);
            };
            Ads.OnClicked += ad =>
            {
                if (isPending(ad.ZoneId)) InterstitialClickXiLogger?.Invoke(Platform, PlacementKey, ad.ZoneId);
            };
            Ads.OnClosed += ad =>
            {
                if (!isPending(ad.ZoneId)) return;
                DebugEventLogManager.AddLog(new DebugLogModel(Platform, ad.ZoneId, AdLogStage.Close, null, false));
                finish(true);
            };
        }
    }
}
