/*
 * Builds one HTTP call from a typed operation and input, then decodes the JSON answer into TOut. A
 * caller fills API.operation with an HTTP method name and a route and API.input with an input
 * whose ToString yields the body, then calls Request once per object.
 */
using System;
using System.Text;
using BestHTTP;
using GiftUnityNetwork;
using LitJson;

namespace XiEventSystem
{
    public class XiEventApiInput
    {
    }

    public class XiEventApiOperation
    {
        public string method;
        public string route;
    }

    public static class XiEventNetworkConst
    {
        public const string POST = "POST";
    }

    /// <summary>
    /// Sends API.input's text to the server URL setting (GAME_SERVER_URL) plus the operation's route.
    /// Callbacks run on the main thread; no answer or an error status reaches onFail.
    /// </summary>
    public class XiEventRequest<TOp, TIn, TOut> where TOp : XiEventApiOperation, new() where TIn : XiEventApiInput, new()
    {
        public class XiEventApi
        {
            public TOp operation = new TOp();
            public TIn input = new TIn();
        }

        public XiEventApi API = new XiEventApi();

        public void Request(Action<TOut> onSuccess, Action<NetworkError> onFail)
        {
            Loom.Initialize();
            string url = (Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8642/").TrimEnd('/') + API.operation.route;
            // The case-insensitive parse lets "POST" match HTTPMethods.Post; a name that matches
            // no member throws ArgumentException before any request exists.
            HTTPMethods method = (HTTPMethods)Enum.Parse(typeof(HTTPMethods), API.operation.method, true);
            HTTPRequest request = new HTTPRequest(new Uri(url), method, (req, response) =>
            {
                Loom.QueueOnMainThread(() =>
                {
                    if (response != null && response.IsSuccess)
                    {
                        if (onSuccess != null) onSuccess(JsonMapper.ToObject<TOut>(response.DataAsText));
                    }
                    else if (onFail != null)
                    {
                        // Code 0 stands for no response at all, for example when the connection
                        // failed.
                        onFail(new NetworkError { code = response == null ? 0 : response.StatusCode });
                    }
                });
            });
            // The base input class has no override, so each input type overrides ToString to
            // supply the body, as XiMonetizationEventInput returns its data field.
            request.RawData = Encoding.UTF8.GetBytes(API.input.ToString());
            request.Send();
        }
    }
}
