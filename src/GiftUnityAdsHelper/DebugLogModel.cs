/*
 * Holds one ad event and its display text: each constructor stores its fields and builds log at
 * once as a timestamped rich-text line colored by the stage.
 */
using System;

namespace GiftUnityAdsHelper
{
	public class DebugLogModel
	{
		public string log;
		public string platform;
		public string placementId;
		public AdLogStage status;
		public string error;
		/// <summary>
		/// Read only when BulidLogString runs; for a Close entry to show it, set it after
		/// construction and call BulidLogString again.
		/// </summary>
		public bool hasRewardAfterClosed;
		public string adType;
		public string debugInfo;

		private string textColor;

		public DebugLogModel(string platform, string placementId, AdLogStage status, string error, bool isVideo = true)
		{

			this.platform = platform;
			this.placementId = placementId;
			this.status = status;
			this.error = error;
			this.adType = isVideo ? "Video" : "Interstitial";
			this.BulidLogString();
		}

		/// <summary>
		/// Debug entries carry free text only; platform and placement stay null and the status is
		/// DEBUG.
		/// </summary>
		public DebugLogModel(string debugInfo, bool isVideo = true)
		{

			this.status = AdLogStage.DEBUG;
			this.adType = isVideo ? "Video" : "Interstitial";
			this.debugInfo = debugInfo;
			this.BulidLogString();
		}

		public void BulidLogString()
		{
			string datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff");
			String message = null;
			// White is the default; LoadOK turns green, and both failure stages turn red with the
			// error on a second line.
			textColor = "White";
			switch (status)
			{
				case AdLogStage.WillRequest:
					message = datetime + ": " + adType + ": WillRequest, " + platform + ", " + placementId;
					break;
				case AdLogStage.DidRequest:
					message = datetime + ": " + adType + ": DidRequest, " + platform + ", " + placementId;
					break;
				case AdLogStage.LoadOK:
					message = datetime + ": " + adType + ": LoadOK, " + platform + ", " + placementId;
					textColor = "Green";
					break;
				case AdLogStage.LoadFailed:
					message = datetime + ": " + adType + ": LoadFailed, " + platform + ", " + placementId + "\n" + error;
					textColor = "Red";
					break;
				case AdLogStage.PlayOK:
					message = datetime + ": " + adType + ": PlayOK, " + platform + ", " + placementId;
					break;
				case AdLogStage.PlayFailed:
					message = datetime + ": " + adType + ": PlayFailed, " + platform + ", " + placementId + "\n" + error;
					textColor = "Red";
					break;
				case AdLogStage.Impression:
					message = datetime + ": " + adType + ": Impression, " + platform + ", " + placementId;
					break;
				case AdLogStage.Close:
					message = datetime + ": " + adType + ": Close, " + platform + ", " + placementId + " reward:" + hasRewardAfterClosed;
					break;
				case AdLogStage.DEBUG:
					message = datetime + ": " + adType + ": " + debugInfo;
					break;
				// Any other stage leaves message null, which yields an empty colored tag.
				default:
					break;
			}

			// Unity rich-text tags, for example <color=Green>timestamp: Video: LoadOK, platform,
			// placement</color>.
			log = string.Format("<color={0}>{1}</color>", textColor, message);
		}
	}
}
