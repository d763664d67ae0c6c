/*
 * Delegates and connection states for a server-sent events source. Every callback receives the
 * EventSource that raised it; the retry callback returns a bool, and the state callback gets the
 * old and new States. States run from Initial through Connecting, Open and Retrying to Closing and
 * Closed.
 */
using BestHTTP.Extensions;
using BestHTTP.Logger;

namespace BestHTTP.ServerSentEvents
{
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);

    /// <summary>
    /// Called if we receive a Retry event.
    /// </summary>
    public delegate bool OnRetryDelegate(EventSource eventSource);

    public delegate void OnErrorDelegate(EventSource eventSource, string error);

    public delegate void OnEventDelegate(EventSource eventSource, Message message);
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);
    public delegate void OnGeneralEventDelegate(EventSource eventSource);

    public enum States
    { 
        Initial,
        Connecting, 
        Open, 
        Retrying,
        Closing,
        Closed
    }
}
