using System;
using GiftClient;

namespace Gift.Utils
{
    /// <summary>
    /// Starts the session: logs in (user and remote config into their caches), then hands over to
    /// the main scene through WillIntoMainScene, which is called whether the login succeeded or not.
    /// </summary>
    public static class GameSetup
    {
        public const string MainScene = "CNB_Main";

        /// <summary>
        /// Set by the caller after StartSetup; the login answers on a later frame.
        /// </summary>
        public static Action<string, bool> WillIntoMainScene;

        public static void StartSetup()
        {
            Client.Login(output => IntoMainScene(true), error => IntoMainScene(false));
        }

        private static void IntoMainScene(bool loginSuccess)
        {
            if (WillIntoMainScene != null)
            {
                WillIntoMainScene(MainScene, loginSuccess);
            }
        }
    }
}
