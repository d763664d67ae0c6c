/*
 * Ad sizes, on-screen ad positions and the internal kinds of native ad for Audience Network.
 */
namespace AudienceNetwork
{
    public enum AdSize
    {
        BANNER_HEIGHT_50, // 320x50

        BANNER_HEIGHT_90,

        RECTANGLE_HEIGHT_250 // 300x250
    }

    public enum AdPosition
    {
        CUSTOM,
        TOP,
        BOTTOM,
    }

    internal enum NativeAdType
    {
        NativeAd,

        NativeBannerAd,
    }
}
