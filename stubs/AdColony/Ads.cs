// Stand-in for the AdColony SDK: after Configure, a requested interstitial fills one frame later; ShowAd opens it and, a frame later, grants the reward and closes it. No ad is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdColony
{
    public class AppOptions { public bool DisableLogging; public AdOrientationType AdOrientation; }

    public class AdOptions { public bool ShowPrePopup; public bool ShowPostPopup; }

    public class InterstitialAd { public string ZoneId { get; internal set; } public bool Expired { get; internal set; } }

    public static class Ads
    {
        public static event Action<List<string>> OnConfigurationCompleted;
        public static event Action<InterstitialAd> OnExpiring, OnRequestInterstitial, OnOpened, OnLeftApplication, OnClicked, OnClosed;
        public static event Action<string> OnRequestInterstitialFailedWithZone;
        public static event Action<InterstitialAd, string, AdsIAPEngagementType> OnIAPOpportunity;
        public static event Action<string, bool, string, int> OnRewardGranted;
        public static event Action<string, string> OnCustomMessageReceived;

        static bool configured;
        static readonly List<Action> nextFrame = new List<Action>();

        static Ads()
        {
            Engine.BeforeFrame += () =>
            {
                var due = nextFrame.ToArray();
                nextFrame.Clear();
                foreach (var action in due)
                    try { action(); } catch (Exception e) { Debug.LogException(e); }
            };
        }

        public static void Configure(string appId, AppOptions options, params string[] zoneIds)
        {
            configured = true;
            nextFrame.Add(() => OnConfigurationCompleted?.Invoke(new List<string>(zoneIds)));
        }

        /// <summary>Fills one frame later; before any Configure the request fails.</summary>
        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
        {
            bool fill = configured;
            nextFrame.Add(() =>
            {
                if (fill) OnRequestInterstitial?.Invoke(new InterstitialAd { ZoneId = zoneId });
                else OnRequestInterstitialFailedWithZone?.Invoke(zoneId);
            });
        }

        public static void ShowAd(InterstitialAd ad)
        {
            OnOpened?.Invoke(ad);
            nextFrame.Add(() =>
            {
                // Every shown ad grants a successful reward of 1 with an empty name here, whatever
                // the zone; the real SDK reports rewards only for zones set up as rewarded.
                OnRewardGranted?.Invoke(ad.ZoneId, true, "", 1);
                OnClosed?.Invoke(ad);
            });
        }
    }
}
