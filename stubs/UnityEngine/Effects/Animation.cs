// Stand-in for Unity's Animator and Animation: they record what they were asked to play or set; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [System.NonSerialized] public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();
        public void SetTrigger(string name) => Parameters[name] = true;
        public void SetBool(string name, bool value) => Parameters[name] = value;
    }

    public class Animation : Behaviour
    {
        public int PlayCount { get; private set; }
        public bool Play() { PlayCount++; return true; }
    }
}
