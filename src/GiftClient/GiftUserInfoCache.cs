namespace GiftClient
{
    public class GiftUser
    {
        public string user_id = "";
        public string ut;
        public int vip_user;
        public int timezone;
        public string custom_group;
    }

    /// <summary>
    /// Holds a blank user until login gives the server's one.
    /// </summary>
    public class GiftUserInfoCache : Singleton<GiftUserInfoCache>
    {
        public GiftUser CurrentUser { get; set; } = new GiftUser();
    }
}
