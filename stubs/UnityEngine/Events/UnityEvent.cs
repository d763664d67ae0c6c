// Stand-in for Unity's UnityEngine.Events: UnityAction, UnityEvent, UnityEvent<T0> with runtime and persistent (prefab-bound) listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // Binds target.methodName as a prefab does; the method takes no argument or the event's argument.
        public void AddPersistentListener(Object target, string methodName) =>
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });

        public abstract void RemoveAllListeners();

        protected void InvokePersistent(Type argType, object arg)
        {
            foreach (var c in m_PersistentCalls.ToArray())
            {
                if (c.target == null) continue;
                for (var t = c.target.GetType(); t != null; t = t.BaseType)
                {
                    MethodInfo found = null;
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != c.methodName) continue;
                        var ps = m.GetParameters();
                        if (ps.Length == 1 && argType != null && ps[0].ParameterType.IsAssignableFrom(argType)) { found = m; break; }
                        if (ps.Length == 0 && found == null) found = m;
                    }
                    if (found == null) continue;
                    found.Invoke(c.target, BindingFlags.DoNotWrapExceptions, null, found.GetParameters().Length == 0 ? null : new[] { arg }, null);
                    break;
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private List<UnityAction> m_Calls;
        private List<UnityAction> Calls => m_Calls ??= new List<UnityAction>();
        public void AddListener(UnityAction call) => Calls.Add(call);
        /// <summary>
        /// This non-generic event has no RemoveListener, unlike Unity's UnityEvent, so runtime
        /// listeners can only be cleared all at once here.
        /// </summary>
        public override void RemoveAllListeners() => Calls.Clear();
        public void Invoke()
        {
            InvokePersistent(null, null);
            foreach (var c in Calls.ToArray()) c();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] private List<UnityAction<T0>> m_Calls;
        private List<UnityAction<T0>> Calls => m_Calls ??= new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => Calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => Calls.Remove(call);
        public override void RemoveAllListeners() => Calls.Clear();
        public void Invoke(T0 arg0)
        {
            InvokePersistent(typeof(T0), arg0);
            foreach (var c in Calls.ToArray()) c(arg0);
        }
    }
}
