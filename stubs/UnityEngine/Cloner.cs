// Stand-in for Unity's Instantiate: clones an object tree and copies the serialized field values, pointing references
// inside the tree at the clones (Unity's serialization rules: public or [SerializeField] fields of serializable types).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            // Objects that are neither GameObjects nor components, such as ScriptableObjects, get
            // only a shallow memberwise copy here, so their lists and other reference fields stay
            // shared with the original; Unity's Instantiate copies their serialized fields into
            // new values.
            if (srcGo == null) { var copy = (Object)MemberwiseCloneOf(original); copy.instanceId = new Object().instanceId; copy.name = original.name + "(Clone)"; return copy; }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(srcGo, map);
            foreach (var kv in map.ToArray()) if (kv.Key is Component sc) CopyFields(sc, (Component)kv.Value, map);
            root.name = srcGo.name + "(Clone)";
            var all = root.transform.SelfAndDescendants().ToArray();
            foreach (var t in all) t.gameObject.isAsset = false;
            bool srcWasScene = !srcGo.isAsset;
            if (parent != null)
            {
                root.transform.parentT = parent; parent.children.Add(root.transform);
                if (parent.gameObject.isAsset) foreach (var t in all) t.gameObject.isAsset = true;
                if (!worldStays && srcWasScene && pos == null) { }
                else if (worldStays && pos == null) { root.transform.position = srcGo.transform.position; root.transform.rotation = srcGo.transform.rotation; }
            }
            else Engine.Roots.Add(root);
            if (pos != null) root.transform.position = pos.Value;
            if (rot != null) root.transform.rotation = rot.Value;
            foreach (var t in all) foreach (var c in t.gameObject.components.ToArray()) if (c is Behaviour b && !b.destroyed && !t.gameObject.isAsset) Engine.Register(b);
            return original is Component oc ? map[oc] : root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true, src.transform is RectTransform) { layer = src.layer, tag = src.tag, activeSelfFlag = src.activeSelfFlag };
            map[src] = go;
            var st = src.transform; var dt = go.transform;
            dt.localPos = st.localPos; dt.localRot = st.localRot; dt.localScl = st.localScl;
            if (st is RectTransform sr && dt is RectTransform dr) { dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta; }
            map[st] = dt;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go; go.components.Add(nc); map[c] = nc;
                if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
            }
            foreach (var child in st.children)
            {
                var cg = CopyTree(child.gameObject, map);
                cg.transform.parentT = dt; dt.children.Add(cg.transform);
            }
            return go;
        }

        static bool IsEngineType(Type t) => t.Assembly == engineAssembly;

        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (var x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(Behaviour) && x != typeof(Component) && x != typeof(Object) && x != typeof(object); x = x.BaseType)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !IsEngineType(x) || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (IsEngineType(x) || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Transform) return;
            foreach (var f in SerializedFields(src.GetType()))
            {
                if (!IsEngineType(f.DeclaringType) && !Serializable(f.FieldType)) continue;
                f.SetValue(dst, CloneValue(f.GetValue(src), map, 0));
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineType(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsSerializable && !typeof(IDictionary).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 8) return v;
            if (v is Delegate) return null;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in l) nl.Add(CloneValue(e, map, depth + 1));
                return nl;
            }
            if (t.IsValueType && (t.Namespace == "UnityEngine" || t.IsPrimitive)) return v;
            if (!t.IsSerializable && !IsEngineType(t) || v is IDictionary) return t.IsValueType ? v : null;
            var copy = RuntimeHelpers.GetUninitializedObject(t);
            for (var x = t; x != null && x != typeof(object); x = x.BaseType)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, f.IsNotSerialized ? (f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : NewDefault(f.FieldType)) : CloneValue(f.GetValue(v), map, depth + 1));
            return copy;
        }
        static object NewDefault(Type t) => t.GetConstructor(Type.EmptyTypes) != null && !t.IsAbstract ? Activator.CreateInstance(t) : null;
        static object MemberwiseCloneOf(object o) => typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
    }
}
