/*
 * Wraps the AdColony plugin as a reward video source and reports loads, failures, opens, clicks
 * and closes to videoDelegate. Init configures the SDK and hooks the plugin events once. Load
 * calls made before configuration completes are queued, then replayed when
 * OnConfigurationCompleted reports at least one zone. Loaded ads are stored per zone and removed
 * on expiry, load failure or close, so a zone that holds an ad is not loaded again. The reward
 * result is saved when OnRewardGranted fires and reported when the ad closes.
 */
using UnityEngine;
using System.Collections.Generic;
using AdColony;

namespace GiftVideoAds
{
	public class SSAdColonyRewardVideoManager : Singleton<SSAdColonyRewardVideoManager>, SSBaseRewardVideoManager
	{
		public IZFRewardVideoManager videoDelegate { get; set; }

		private Dictionary<string, InterstitialAd> videoAds = new Dictionary<string, InterstitialAd>();

		private int _requestWindowSlide = 0;
		private bool _hasReceivedReward = false;
		private bool _isSDKInitialized = false;

		private string _appId = null;
		private List<string> _allZoneIds = new List<string>();
		private List<string> _adNeedLoadBeforeInit = new List<string>();


		public GiftVideoAdType platformName {
			get {
				return GiftVideoAdType.adcolony;
			}
		}

		/// <summary>
		/// Zone ids are appended before validation. Configuration happens only on the first call
		/// that has a non-empty appId and at least one zone; later calls cannot change the app id.
		/// A slide value of 0 or less keeps the previous value.
		/// </summary>
		public void Init(string appId, List<string> zoneIds, int request_window_slide) {
			if (zoneIds != null) {
				_allZoneIds.AddRange(zoneIds);
			}

			if (string.IsNullOrEmpty (appId) || zoneIds == null || zoneIds.Count == 0) {
				return;
			}

            if (request_window_slide > 0)
            {
                this._requestWindowSlide = request_window_slide;
            }

            if (this._appId == null)
            {
                this._appId = appId;

                AppOptions options = new AppOptions
                {
                    DisableLogging = !UnityEngine.Debug.isDebugBuild,
                    AdOrientation = AdOrientationType.AdColonyOrientationAll
                };

                // Because this sits inside the _appId guard, each listener is attached exactly
                // once, and all of them are in place before Configure is called.
                this.addListener();
                Ads.Configure(appId, options, zoneIds.ToArray());
            }
		}

		/// <summary>
		/// Returns false for an empty id, or for a zone whose ad is still stored and has not yet
		/// been removed by expiry, failure or close.
		/// </summary>
		public bool CanLoad(string zoneId) {
			if (string.IsNullOrEmpty (zoneId)) {
				return false;
			}

			if (this.hasAdUnderHandling(zoneId)) {
				return false;
			}

			return true;
		}

		public void Load(string zoneId) {
			// Until configuration completes, ids are only queued. Nothing removes duplicates, so
			// one zone queued twice is requested twice during replay.
			if (!_isSDKInitialized) {
				_adNeedLoadBeforeInit.Add (zoneId);
				return;
			}
				
			AdOptions adOptions = new AdOptions();
			adOptions.ShowPrePopup = false;
			adOptions.ShowPostPopup = false;

			Ads.RequestInterstitialAd(zoneId, adOptions);
		}

		public void Play(string zoneId) {
			// The preferred zone is used if its ad has not expired. If zone A has expired and zone
			// B holds a live ad, B is played instead.
			string playIdZone = this.findPlayableZoneId(zoneId);
			if (!string.IsNullOrEmpty(playIdZone)) {
				// Clears the flag so that a reward from an earlier ad cannot be reported when this
				// one closes.
				this._hasReceivedReward = false;
				Ads.ShowAd(this.videoAds[playIdZone]);
			} else {
				// With no playable ad, the delegate receives the error through videoWillStart and
				// nothing is shown.
				this.videoDelegate.videoWillStart(GiftVideoAdType.adcolony, zoneId, "not playable");
			}
		}

		#region private func
		private void saveVideoAd(string zoneId, InterstitialAd ad) {
			if (ad == null || string.IsNullOrEmpty (zoneId)) {
				return;
			}

			if (!this.videoAds.ContainsKey (zoneId))
				this.videoAds.Add (zoneId, ad);
			else
				this.videoAds [zoneId] = ad;
		}

		private void removeAdAtPlacementId(string zoneId) {
			if (this.videoAds.ContainsKey(zoneId)) {
				this.videoAds.Remove (zoneId);
			}
		}

		private bool hasAdUnderHandling(string zoneId) {
			return this.videoAds.ContainsKey (zoneId);
		}

		private string findPlayableZoneId(string preferZone) {
            if (!string.IsNullOrEmpty(preferZone) && this.videoAds.ContainsKey(preferZone) && !this.videoAds[preferZone].Expired)
            {
                return preferZone;
            }

            // Dictionary enumeration order is not specified, so the fallback picks whichever
            // unexpired ad is found first.
            foreach (var pair in this.videoAds)
			{
				if (pair.Value != null && !pair.Value.Expired)
				{
					return pair.Key;
				}
			}
			return null;
		}

		#endregion

		#region add listener
		private void addListener()
		{
			Ads.OnConfigurationCompleted += (zones_) => {
				// An empty or null zone list leaves the SDK marked uninitialized, so later Load
				// calls keep queueing.
				if (zones_ == null || zones_.Count <= 0) {
					return;
				}

				// The flag is set before the replay, so each replayed Load goes straight to the
				// SDK instead of queueing again.
				this._isSDKInitialized = true;
				foreach (string zoneId in this._adNeedLoadBeforeInit) {
					this.Load (zoneId);
				}

				this._adNeedLoadBeforeInit.Clear ();
			};

			Ads.OnExpiring += (InterstitialAd ad) =>
			{
				// Dropping the expired ad lets CanLoad return true again for its zone.
				this.removeAdAtPlacementId(ad.ZoneId);
			};
			
			Ads.OnRequestInterstitial += (InterstitialAd ad) => {
				this.saveVideoAd(ad.ZoneId, ad);
				// A new ad for a zone replaces any ad already stored for it before the delegate is
				// told.
				this.videoDelegate.videoLoaded(GiftVideoAdType.adcolony, ad.ZoneId);
			};
			
			Ads.OnRequestInterstitialFailedWithZone += (string zoneId) => {
				// After a failed request the zone is cleared, so it can be loaded again.
				this.removeAdAtPlacementId(zoneId);
				this.videoDelegate.videoDidLoadFailed(GiftVideoAdType.adcolony, zoneId, "load failed");
			};
			
			
			Ads.OnOpened += (InterstitialAd ad_) => {
				this.videoDelegate.videoWillStart(GiftVideoAdType.adcolony, ad_.ZoneId, null);
				this.videoDelegate.videoDidImpression(GiftVideoAdType.adcolony, ad_.ZoneId);
			};
			
			Ads.OnLeftApplication += (InterstitialAd ad_) => {

			};
			
			Ads.OnClicked += (InterstitialAd ad_) => {
				this.videoDelegate.videoDidClick(GiftVideoAdType.adcolony, ad_.ZoneId);
			};
			
			Ads.OnClosed += (InterstitialAd ad_) => {
				// The ad is removed before the report, so the zone becomes loadable again. The
				// reward value reported is the last one OnRewardGranted set since Play.
				this.removeAdAtPlacementId(ad_.ZoneId);
				this.videoDelegate.videoClosedWithReward(GiftVideoAdType.adcolony, ad_.ZoneId, this._hasReceivedReward);
			};
			
			Ads.OnIAPOpportunity += (InterstitialAd ad_, string iapProductId_, AdsIAPEngagementType engagement_) => {
				
			};

			Ads.OnRewardGranted += (System.String zoneId, System.Boolean success, System.String name, System.Int32 amount) => {
				// The zone id is not compared, so the most recent grant event sets the flag.
				this._hasReceivedReward = success;
			};

			Ads.OnCustomMessageReceived += (System.String type, System.String message) => {
				
			};
		}
		#endregion
		
	}
}
