/*
 * Shows ads when the remote configuration and the player's no-ads flag allow it: rewarded videos
 * through GiftVideoAdsHelper, and ads after game over or after an upgrade through
 * GiftAdsShowManager. Every public entry point first checks that RemoteConfig exists and that
 * isNoAds is false; if either check fails, it calls the caller's callback at once, so the game
 * flow goes on without an ad. The two ad-placement checks also require a minimum GameDay and
 * GameLevel from the config. The isAdShowingForOffline flag is set when a video starts.
 */
namespace CNBRoot
{
    using System;
    using GiftAdsShow;
    using GiftClient;
    using GiftVideoAds;
    using UnityEngine;
    using UnityEngine.Monetization;
    using CNBData;
    public class CNBADShowManager : Singleton<CNBADShowManager>
    {
        /// <summary>
        /// Set to true right after a video is asked to play; this class only clears it through the
        /// IsAdShowing setter.
        /// </summary>
        private bool isAdShowingForOffline = false;
        public CNBADShowManager()
        {
        }

        public bool IsAdShowing
        {
            get { return isAdShowingForOffline; }
            set { isAdShowingForOffline = value; }
        }



        /// <summary>
        /// The callback's first argument tells the caller whether to grant the result and the
        /// second whether an ad actually played. No config, no-ads, or no ready video all give
        /// (true, false), so the player is not penalised when no ad can be shown.
        /// </summary>
        public void ShowVideo(string showPlace, Action<bool, bool> callback)
        {
            if (Singleton<GiftConfigCache>.Instance.RemoteConfig == null ||
                Singleton<CNBDataMananger>.Instance.isNoAds)
            {
                if (callback != null)
                {
                    callback(true, false);
                }
                return;
            }
            if (GiftVideoAdsHelper.Instance.IsVideoReady("global", null, false))
            {
                Singleton<EventLogger>.Instance.LogVideoStatus(showPlace, true);
                // Both handlers are registered before PlayVideo so they are in place when playback
                // begins; they close over this call's showPlace and callback.
                GiftVideoAdsHelper.Instance.SetVideoDidFinishHandler(
                    delegate(GiftVideoAdType platform, string id, bool reward)
                    {
                        Singleton<EventLogger>.Instance.LogWatchVideo(platform.ToString(), id, showPlace);
                        if (callback != null)
                        {
                            callback(reward, true);
                        }
                    });
                GiftVideoAdsHelper.Instance.SetVideoWillPlayHandler(
                    delegate(GiftVideoAdType Gaplatform, string id, string msg)
                    {
                        // A non-null message at will-play time is reported as (false, false),
                        // meaning no reward and no completed ad.
                        if ((msg != null) && (callback != null))
                        {
                            callback(false, false);
                        }
                    });
                GiftVideoAdsHelper.Instance.PlayVideo(showPlace, "global");
                isAdShowingForOffline = true;
            }
            else
            {
                Singleton<EventLogger>.Instance.LogVideoStatus(showPlace, false);
                if (callback != null)
                {
                    callback(true, false);
                }
            }
        }
        /// <summary>
        /// Uses the same "global" readiness query that ShowVideo checks before playing.
        /// </summary>
        public bool IsVideoReady()
        {
            return GiftVideoAdsHelper.Instance.IsVideoReady("global", null, false);
        }

        /// <summary>
        /// In each branch the callback is invoked, either directly or from the completion delegate
        /// given to ShowAdAfterGameOver, whose success flag is ignored.
        /// </summary>
        public void CheckResultAd(Action callback)
        {
            if (Singleton<GiftConfigCache>.Instance.RemoteConfig == null ||
                Singleton<CNBDataMananger>.Instance.isNoAds)
            {
                if (callback != null)
                {
                    callback();
                }
            }
            else
            {
                GiftAdDisplayPlaceConfig afterGameOver =
                    Singleton<GiftConfigCache>.Instance.RemoteConfig.ads_display_config.after_game_over;
                if (afterGameOver != null)
                {
                    EffectRequirementConfig effectRequirement = afterGameOver.effect_requirement;
                    // Both thresholds must be met: with day 3 and level 5 required, GameDay 3 and
                    // GameLevel 4 skip the ad and call back directly.
                    if ((Singleton<CNBDataMananger>.Instance.GameDay >= effectRequirement.day) &&
                        (MonoSingleton<BelmeRixData>.Instance.GameLevel >= effectRequirement.level))
                    {
                        Singleton<GiftAdsShowManager>.Instance.ShowAdAfterGameOver("GameOver",
                            delegate(bool success)
                            {
                                if (callback != null)
                                {
                                    callback();
                                }
                            });
                    }
                    else if (callback != null)
                    {
                        callback();
                    }
                }
                else if (callback != null)
                {
                    callback();
                }
            }
        }

        /// <summary>
        /// Same gating as CheckResultAd, but reads the after_upgrade placement and shows the ad
        /// under the "LevelUp" place name.
        /// </summary>
        public void CheckUpgradeAd(Action callback)
        {
            if (Singleton<GiftConfigCache>.Instance.RemoteConfig == null ||
                Singleton<CNBDataMananger>.Instance.isNoAds)
            {
                if (callback != null)
                {
                    callback();
                }
            }
            else
            {
                GiftAdDisplayPlaceConfig afterUpgrade =
                    Singleton<GiftConfigCache>.Instance.RemoteConfig.ads_display_config.after_upgrade;
                if (afterUpgrade != null)
                {
                    EffectRequirementConfig effectRequirement = afterUpgrade.effect_requirement;
                    if ((Singleton<CNBDataMananger>.Instance.GameDay >= effectRequirement.day) &&
                        (MonoSingleton<BelmeRixData>.Instance.GameLevel >= effectRequirement.level))
                    {
                        Singleton<GiftAdsShowManager>.Instance.ShowAdAfterUpgrade("LevelUp",
                            delegate(bool success)
                            {
                                if (callback != null)
                                {
                                    callback();
                                }
                            });
                    }
                    else if (callback != null)
                    {
                        callback();
                    }
                }
                else if (callback != null)
                {
                    callback();
                }
            }
        }
    }
}
