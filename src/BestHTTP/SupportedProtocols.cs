/*
 * Protocols a connection may speak: HTTP, WebSocket, server-sent events, or unknown.
 */
namespace BestHTTP
{
    public enum SupportedProtocols
    {
        Unknown,
        HTTP,
        WebSocket,
        ServerSentEvents
    }
}
