using BestHTTP;

namespace BestHTTP
{
    /// <summary>
    /// IProtocol interface defines the common interface for Protocol implementations. For example WWWProtocol, CacheStreamingProtocol etc.
    /// </summary>
    public interface IProtocol
    {
        /// <summary>
        /// Current connection status
        /// </summary>
        bool IsClosed { get; }

        /// <summary>
        /// This function uses the parent HTTPManagers thread to handle connection events, to avoid synchronization problems.
        /// </summary>
        void HandleEvents();
    }
}
