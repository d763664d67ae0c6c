namespace BestHTTP
{
    /// <summary>
    /// HTTP methods a request can be sent with.
    /// </summary>
    public enum HTTPMethods : byte
    {
        /// <summary>
        /// Backed by a byte. Get is 0 and is the default value.
        /// </summary>
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }
}
