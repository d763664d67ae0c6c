// Stand-in for the parts of the BestHTTP library that src/BestHTTP's delegates name: no member of them is called.
namespace BestHTTP.ServerSentEvents
{
    public class EventSource { }
    public class Message { }
}

namespace BestHTTP.SignalR
{
    public class Connection { }
}

namespace BestHTTP.Authentication
{
    public interface IAuthenticationProvider { }
}
