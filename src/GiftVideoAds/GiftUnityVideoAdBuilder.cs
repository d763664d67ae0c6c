/*
 * Creates one GiftUnityVideoAdManager in its constructor and returns that same instance from every
 * VideoManager call.
 */
namespace GiftVideoAds
{
    public class GiftUnityVideoAdBuilder : IGiftVideoAdsManagerBuilder
    {
        private GiftUnityVideoAdManager manager;

        public GiftUnityVideoAdBuilder()
        {
            this.manager = new GiftUnityVideoAdManager();
        }

        public IGiftVideoAdsManager VideoManager()
        {
            return this.manager;
        }
    }
}
