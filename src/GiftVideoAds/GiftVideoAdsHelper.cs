namespace GiftVideoAds
{
    /// <summary>
    /// The game's entry to rewarded videos, over the manager that the builder makes. Nothing loads
    /// until StartVideo is given the remote config's video model.
    /// </summary>
    public class GiftVideoAdsHelper : Singleton<GiftVideoAdsHelper>
    {
        private IGiftVideoAdsManager manager = new GiftUnityVideoAdBuilder().VideoManager();

        public void StartVideo(GiftVideoInitializationModel model)
        {
            manager.StartVideo(model);
        }

        public bool IsVideoReady(string placementKey, string place = null, bool logEvent = false)
        {
            return manager.IsVideoReady(placementKey, place, logEvent);
        }

        public void PlayVideo(string place, string placementKey)
        {
            manager.PlayVideo(place, placementKey);
        }

        public void SetVideoDidFinishHandler(GiftVideoDidFinishHandler handler)
        {
            manager.SetVideoDidFinishHandler(handler);
        }

        public void SetVideoWillPlayHandler(GiftVideoWillPlayHandler handler)
        {
            manager.SetVideoWillPlayHandler(handler);
        }
    }
}
