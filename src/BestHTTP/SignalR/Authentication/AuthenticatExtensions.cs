/*
 * Callbacks for an authentication provider that reports success, or failure with a reason.
 */
using BestHTTP.Authentication;

namespace BestHTTP.SignalR.Authentication
{
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);
}
