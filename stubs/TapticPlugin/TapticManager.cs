// Stand-in for TapticPlugin (iOS haptics): counts the impacts it was asked for.
namespace TapticPlugin
{
    public enum ImpactFeedback { Light }

    public static class TapticManager
    {
        public static int ImpactCount { get; private set; }
        public static void Impact(ImpactFeedback feedback) { ImpactCount++; }
    }
}
