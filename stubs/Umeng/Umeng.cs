// Stand-in for the Umeng analytics SDK (GA, Analytics): records each call in GA.Calls and prints it.
using System.Collections.Generic;

namespace Umeng
{
    public static class GA
    {
        public static readonly List<string> Calls = new List<string>();
        internal static void Record(string call, params object[] args) { var text = call + "(" + string.Join(", ", args) + ")"; lock (Calls) Calls.Add(text); System.Console.Error.WriteLine("[Umeng] " + text); }
        public static void SetLogEnabled(bool enabled) => Record("SetLogEnabled", enabled);
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) => Record("StartWithAppKeyAndChannelId", appKey, channelId);
        public static void Event(string eventId, Dictionary<string, string> attributes) => Record("Event", eventId, string.Join(";", attributes));
        public static void Event(string eventId, Dictionary<string, string> attributes, int value) => Record("Event", eventId, string.Join(";", attributes), value);
        public static void SetUserLevel(int level) => Record("SetUserLevel", level);
        public static void StartLevel(string level) => Record("StartLevel", level);
        public static void FinishLevel(string level) => Record("FinishLevel", level);
        public static void FailLevel(string level) => Record("FailLevel", level);
        public static void Buy(string item, int amount, double price) => Record("Buy", item, amount, price);
        public static void Use(string item, int amount, double price) => Record("Use", item, amount, price);
        public static void Pay(double cash, int source, double coin) => Record("Pay", cash, source, coin);
        public static void Bonus(double coin, int source) => Record("Bonus", coin, source);
        public static void Bonus(string item, int amount, double price, int source) => Record("Bonus", item, amount, price, source);
    }

    public static class Analytics
    {
        public static void onPause() => GA.Record("onPause");
        public static void onResume() => GA.Record("onResume");
        public static void onKillProcess() => GA.Record("onKillProcess");
    }
}
