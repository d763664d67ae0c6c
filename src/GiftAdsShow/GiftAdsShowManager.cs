using System;
using GiftClient;
using GiftInterstitialAds;

namespace GiftAdsShow
{
    /// <summary>
    /// Shows the interstitial of the place's zone in the remote ads_display_config; the caller has
    /// applied the display gates. Without a zone the callback gets false at once.
    /// </summary>
    public class GiftAdsShowManager
    {
        public void ShowAdAfterGameOver(string place, Action<bool> callback)
        {
            show(Singleton<GiftConfigCache>.Instance.RemoteConfig.ads_display_config.after_game_over, place, callback);
        }

        public void ShowAdAfterUpgrade(string place, Action<bool> callback)
        {
            show(Singleton<GiftConfigCache>.Instance.RemoteConfig.ads_display_config.after_upgrade, place, callback);
        }

        private void show(GiftAdDisplayPlaceConfig config, string place, Action<bool> callback)
        {
            if (config == null || string.IsNullOrEmpty(config.placement_id))
            {
                callback(false);
                return;
            }
            GiftInterstitialHelper.Instance.ShowInterstitial(config.placement_id, place, callback);
        }
    }
}
