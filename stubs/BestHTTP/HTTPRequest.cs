// Stand-in for BestHTTP's HTTPRequest, HTTPResponse and ConnectionBase: sends the request with System.Net.Http.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace BestHTTP
{
    public class HTTPRequest
    {
        private static readonly HttpClient Http = new HttpClient();
        private static int inFlight;
        /// <summary>Requests sent whose callback has not yet returned (tests wait for none before a frame).</summary>
        public static int InFlight => inFlight;

        public Uri Uri { get; }
        public HTTPMethods MethodType { get; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public byte[] RawData { get; set; }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        /// <summary>Callback runs on a pool thread, with a null response when no answer came.</summary>
        public HTTPRequest Send()
        {
            System.Threading.Interlocked.Increment(ref inFlight);
            // BestHTTP delivers the callback on Unity's main thread; this stub calls it on a pool
            // thread.
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
                    if (RawData != null) message.Content = new ByteArrayContent(RawData);
                    using var answer = await Http.SendAsync(message);
                    response = new HTTPResponse { StatusCode = (int)answer.StatusCode, Data = await answer.Content.ReadAsByteArrayAsync() };
                }
                catch (HttpRequestException) { }
                catch (TaskCanceledException) { }
                try { Callback?.Invoke(this, response); }
                finally { System.Threading.Interlocked.Decrement(ref inFlight); }
            });
            return this;
        }
    }

    public class HTTPResponse
    {
        public int StatusCode { get; set; }
        public byte[] Data { get; set; }
        /// <summary>
        /// BestHTTP also treats status 304 as success; this stub does not.
        /// </summary>
        public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;
        public string DataAsText => Data == null ? null : Encoding.UTF8.GetString(Data);
    }

    public class ConnectionBase
    {
    }
}
