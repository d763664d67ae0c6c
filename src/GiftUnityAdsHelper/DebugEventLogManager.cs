using System.Collections.Generic;

namespace GiftUnityAdsHelper
{
    public enum AdLogStage { WillRequest, DidRequest, LoadOK, LoadFailed, PlayOK, PlayFailed, Impression, Close, DEBUG }

    /// <summary>
    /// The ad debug log switch, off until the game turns it on, and the configs and the ad events
    /// (kept only while the log is on) that the debug view shows.
    /// </summary>
    public class DebugEventLogManager
    {
        private static bool debugLogEnabled;

        public string videoConfigJson;
        public string interstitialConfigJson;
        public List<DebugLogModel> logs = new List<DebugLogModel>();

        public static void EnableDebugLog()
        {
            debugLogEnabled = true;
        }

        public static bool isDebugLogEnabled()
        {
            return debugLogEnabled;
        }

        public static void AddLog(DebugLogModel log)
        {
            if (debugLogEnabled)
            {
                Singleton<DebugEventLogManager>.Instance.logs.Add(log);
            }
        }

        public void SetVideoConfigWithPrettyPrintJson(string json)
        {
            videoConfigJson = json;
        }

        public void SetInterstitialConfigWithPrettyPrintJson(string json)
        {
            interstitialConfigJson = json;
        }
    }
}
