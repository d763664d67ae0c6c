namespace XiEventSystem
{
    public enum XiEventAdSDKInternalEventEnum
    {
        launch, request, fill, fill_failed, impression, click, ready, not_ready, try_play
    }

    public enum XiAdFormatNameEnum
    {
        interstitials
    }

    public enum XiMonetizationEventEnum
    {
        first_launch, launch, ad_imp, ad_click, video_imp, interstitial_imp, Purchase, Spend
    }

    /// <summary>
    /// Holds every GiftVideoAdType name, since ad platform strings are parsed into this enum.
    /// </summary>
    public enum XiEventAdPlatformEnum
    {
        adcolony, admob, applovin, chartboost, facebook, ironsource, unity, vungle, count
    }
}
