namespace GiftUnityAdsHelper
{
    public enum AdLogStage { WillRequest, DidRequest, LoadOK, LoadFailed, PlayOK, PlayFailed, Impression, Close, DEBUG }

    /// <summary>
    /// The ad debug log switch, off until the game turns it on, and the configs that the debug
    /// view shows.
    /// </summary>
    public class DebugEventLogManager
    {
        private static bool debugLogEnabled;

        public string videoConfigJson;
        public string interstitialConfigJson;

        public static void EnableDebugLog()
        {
            debugLogEnabled = true;
        }

        public static bool isDebugLogEnabled()
        {
            return debugLogEnabled;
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
