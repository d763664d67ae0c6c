using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GiftUnityAdsHelper
{
    /// <summary>
    /// The on-screen ad debug log: the video and interstitial configs, then the ad events in
    /// order, kept up to date each frame.
    /// </summary>
    public class DebugEventLogView : MonoBehaviour
    {
        public Text logText;

        void Update()
        {
            DebugEventLogManager manager = Singleton<DebugEventLogManager>.Instance;
            logText.text = manager.videoConfigJson + "\n" + manager.interstitialConfigJson + "\n" + string.Join("\n", manager.logs.Select(log => log.log));
        }

        public void Close()
        {
            DebugEventLogController.DismissDebugView();
        }
    }
}
