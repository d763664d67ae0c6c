/*
 * Writes debug messages to the Unity console only in builds that define DEBUG.
 */
namespace UnityEngine.Monetization
{
    using System.Diagnostics;

    public class CNBDebugLogger
    {
        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are left out of builds without
        /// that symbol.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Log(object info)
        {
            UnityEngine.Debug.Log(info);
        }

        private const bool debugable = true;

    }
}
