namespace GiftClient
{
    public class GiftConfigCache : Singleton<GiftConfigCache>
    {
        /// <summary>
        /// Null until a config is loaded from disk or from login.
        /// </summary>
        public GiftRemoteConfig RemoteConfig { get; private set; }

        public void ReloadConfig(GiftRemoteConfig config)
        {
            RemoteConfig = config;
        }
    }
}
