// Stand-in for the Facebook SDK for Unity (FB): Init and LogAppEvent, each event kept in LoggedEvents and printed.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class FB
    {
        public static readonly List<string> LoggedEvents = new List<string>();
        public static bool IsInitialized { get; private set; }
        public static void Init() => IsInitialized = true;
        public static void LogAppEvent(string logEvent) { lock (LoggedEvents) LoggedEvents.Add(logEvent); System.Console.Error.WriteLine("[Facebook] LogAppEvent " + logEvent); }
    }
}
