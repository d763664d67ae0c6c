namespace BestHTTP.SignalR
{
    /// <summary>
    /// Type of a received message. It's different for Hub and persistent connections.
    /// </summary>
    public enum MessageTypes
    {
        /// <summary>
        /// Periodic message to keep the server-client connection live.
        /// </summary>
        KeepAlive,

        /// <summary>
        /// Persistent connection message type when the C is set to null.
        /// </summary>
        Data,
        
        /// <summary>
        /// A message that wraps multiple messages send from the SignalR Server.
        /// </summary>
        Multiple,
        
        /// <summary>
        /// The response of a Hub Method Call.
        /// </summary>
        Result,
        
        /// <summary>
        /// The Hub call failed.
        /// </summary>
        Failure,

        /// <summary>
        /// SignalR Core/2 method call.
        /// </summary>
        MethodCall,
        
        /// <summary>
        /// Hub call progress message.
        /// </summary>
        Progress
    }
}
