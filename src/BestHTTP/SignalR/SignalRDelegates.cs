/*
 * Callbacks raised by a SignalR Connection: connect, close, errors, non-hub messages, preparation
 * of each request by RequestTypes, and changes between ConnectionStates.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnClosedDelegate(Connection connection);
    public delegate void OnConnectedDelegate(Connection connection);
    public delegate void OnErrorDelegate(Connection connection, string error);
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
}
