namespace GiftUnityNetwork
{
    /// <summary>
    /// A failed server call: the server's error code, or the HTTP status, or 0 when no answer came.
    /// </summary>
    public class NetworkError
    {
        public int code;
    }
}
