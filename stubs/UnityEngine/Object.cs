// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform.
// Headless: life cycle and hierarchy as Unity runs them, driven by Engine's frame loop; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int instanceId = --nextId;
        internal bool destroyed;
        string _name;
        public virtual string name { get => _name; set => _name = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => instanceId;
        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => instanceId;
        public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldSpace) where T : Object => (T)Instantiate((Object)original, parent, worldSpace);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type t) => FindObjectsOfType(t).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type t)
        {
            var res = new List<Object>();
            foreach (var root in Engine.Roots.ToArray())
                foreach (var go in root.transform.SelfAndDescendants())
                {
                    if (!go.gameObject.activeInHierarchy) continue;
                    if (t == typeof(GameObject)) res.Add(go.gameObject);
                    else res.AddRange(go.gameObject.components.Where(c => !c.destroyed && t.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)));
                }
            return res.ToArray();
        }
    }

    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true, isAsset, dontDestroy;
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; internal set; }
        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Engine.CreatingAssets) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset, bool rect = false)
        {
            this.name = name; isAsset = asset;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this; components.Add(transform);
            if (!asset) Engine.Roots.Add(this);
        }
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !destroyed && activeSelfFlag && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;
        public bool isStatic { get; set; }
        public Scene scene => SceneManagement.SceneManager.GetActiveScene();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            if (t == typeof(Transform)) return transform;
            if (t == typeof(RectTransform)) return transform as RectTransform ?? transform.ToRect();
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this; components.Add(c);
            if (c is Behaviour b) Engine.Register(b);
            return c;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t) => components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public bool TryGetComponent<T>(out T c) { c = GetComponent<T>(); return c != null; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public Component[] GetComponents(Type t) => components.Where(c => !c.destroyed && t.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type t, bool includeInactive = false) => transform.SelfAndDescendants().Where(x => includeInactive || x.gameObject.activeInHierarchy).Select(x => x.gameObject.GetComponent(t)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.SelfAndDescendants().Where(x => includeInactive || x.gameObject.activeInHierarchy).SelectMany(x => x.gameObject.GetComponents<T>()).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        /// <summary>
        /// There is no activity check, so inactive objects on the path to the root are searched
        /// too; Unity's default skips inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>() { for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; } return default; }
        /// <summary>
        /// includeInactive is ignored, so components on inactive ancestors are always collected;
        /// Unity leaves them out unless includeInactive is true.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { var l = new List<T>(); for (var t = transform; t != null; t = t.parent) l.AddRange(t.gameObject.GetComponents<T>()); return l.ToArray(); }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag) return;
            bool before = activeInHierarchy; activeSelfFlag = value;
            if (activeInHierarchy != before) Engine.ActiveChanged(this, !before);
        }
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) any |= Messages.Send(mb, methodName, value, true);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored, because each object is sent DontRequireReceiver. No
            // error is logged when nothing handles the message, unlike Unity under
            // RequireReceiver.
            foreach (var t in transform.SelfAndDescendants().ToArray()) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }
        public static GameObject Find(string name)
        {
            foreach (var root in Engine.Roots.ToArray())
            {
                if (name.Contains("/")) { var p = name.TrimStart('/'); int i = p.IndexOf('/'); if (root.name == p.Substring(0, i) && root.activeInHierarchy) { var f = root.transform.Find(p.Substring(i + 1)); if (f != null && f.gameObject.activeInHierarchy) return f.gameObject; } continue; }
                foreach (var t in root.transform.SelfAndDescendants()) if (t.name == name && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.Roots.ToArray().SelectMany(r => r.transform.SelfAndDescendants()).Select(t => t.gameObject).Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        GameObject _gameObject;
        public GameObject gameObject { get => _gameObject; internal set => _gameObject = value; }
        public Transform transform => _gameObject.transform;
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        public bool CompareTag(string t) => _gameObject.tag == t;
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type t) => _gameObject.GetComponent(t);
        public Component GetComponent(string t) => _gameObject.GetComponent(t);
        public bool TryGetComponent<T>(out T c) => _gameObject.TryGetComponent(out c);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public Component[] GetComponents(Type t) => _gameObject.GetComponents(t);
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => _gameObject.GetComponentsInChildren(includeInactive, result);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => _gameObject.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string m) => _gameObject.SendMessage(m);
        public void SendMessage(string m, object v) => _gameObject.SendMessage(m, v);
        public void SendMessage(string m, object v, SendMessageOptions o) => _gameObject.SendMessage(m, v, o);
        public void SendMessage(string m, SendMessageOptions o) => _gameObject.SendMessage(m, o);
        public void BroadcastMessage(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => _gameObject.BroadcastMessage(m, v, o);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, started, onEnableCalled;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; if (gameObject != null && gameObject.activeInHierarchy) Engine.EnabledChanged(this); }
        }
        public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; }
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var r = Messages.Call(this, methodName, value, out bool found) as IEnumerator;
            if (r == null) { if (!found) Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.StartCoroutine(this, r, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.Routine == routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.MethodName == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
        public bool IsInvoking() => Engine.IsInvoking(this, null);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        internal RectTransform ToRect()
        {
            var r = new RectTransform { gameObject = gameObject, parentT = parentT, localPos = localPos, localRot = localRot, localScl = localScl };
            r.children.AddRange(children); foreach (var c in children) c.parentT = r;
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = r;
            gameObject.components[gameObject.components.IndexOf(this)] = r; gameObject.transform = r;
            destroyed = true; return r;
        }
        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            for (var t = p; t != null; t = t.parentT) if (t == this) return;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            bool before = gameObject.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this); else Engine.Roots.Remove(gameObject);
            parentT = p;
            if (p != null) { p.children.Add(this); if (p.gameObject.isAsset != gameObject.isAsset) SetAsset(this, p.gameObject.isAsset); }
            else if (!gameObject.isAsset) Engine.Roots.Add(gameObject);
            if (worldPositionStays)
            {
                rotation = wr; position = wp;
                var ps = p != null ? p.lossyScale : Vector3.one;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (!gameObject.destroyed && gameObject.activeInHierarchy != before) Engine.ActiveChanged(gameObject, !before);
        }
        static void SetAsset(Transform t, bool asset) { foreach (var x in t.SelfAndDescendants()) x.gameObject.isAsset = asset; }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public int GetSiblingIndex() => parentT != null ? parentT.children.IndexOf(this) : Engine.Roots.IndexOf(gameObject);
        public void SetSiblingIndex(int i)
        {
            // Root objects are left where they are here, while Unity reorders them among the
            // scene's root objects.
            if (parentT == null) return;
            parentT.children.Remove(this); parentT.children.Insert(Mathf.Clamp(i, 0, parentT.children.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null); }
        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                if (part == "..") { cur = cur.parentT; if (cur == null) return null; continue; }
                cur = cur.children.FirstOrDefault(c => c.name == part);
                if (cur == null) return null;
            }
            return cur;
        }
        public Transform FindChild(string path) => Find(path);
        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var c in children.ToArray()) foreach (var d in c.SelfAndDescendants()) yield return d;
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);
        public Vector3 up { get => rotation * Vector3.up; set => rotation = FromTo(Vector3.up, value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = FromTo(Vector3.right, value); }
        /// <summary>
        /// forward is read-only here; Unity's forward also has a setter that turns the transform to
        /// face the given direction.
        /// </summary>
        public Vector3 forward => rotation * Vector3.forward;
        static Quaternion FromTo(Vector3 a, Vector3 b)
        {
            float ang = Vector3.Angle(a, b); var axis = Vector3.Cross(a, b);
            return axis.sqrMagnitude < 1e-12f ? (ang > 90 ? Quaternion.AngleAxis(180, Vector3.forward) : Quaternion.identity) : Quaternion.AngleAxis(ang, axis);
        }
        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPos + localRot * Vector3.Scale(localScl, p);
            return parentT == null ? local : parentT.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            var v = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public void Translate(Vector3 d) => Translate(d, Space.Self);
        public void Translate(Vector3 d, Space space) => position += space == Space.Self ? rotation * d : d;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(Vector3 euler, Space space)
        {
            var q = Quaternion.Euler(euler);
            if (space == Space.Self) localRot = localRot * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(Vector3 axis, float angle) => localRot = localRot * Quaternion.AngleAxis(angle, axis);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point); rotation = q * rotation;
        }
        /// <summary>
        /// This uses the shortest rotation from forward to the target with no world-up constraint.
        /// The roll can therefore differ from Unity's LookAt, which keeps the up axis aligned with
        /// Vector3.up.
        /// </summary>
        public void LookAt(Vector3 target) { var d = target - position; if (d.sqrMagnitude > 0) rotation = FromTo(Vector3.forward, d); }
    }

    public enum Space { World, Self }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f), sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition { get => new Vector2(localPos.x, localPos.y); set => localPos = new Vector3(value.x, value.y, localPos.z); }
        public Vector3 anchoredPosition3D { get => localPos; set => localPos = value; }
        /// <summary>
        /// The rect is built from sizeDelta and pivot only. Unity also adds the parent's size
        /// scaled by anchorMax - anchorMin, so the two agree only when both anchors are equal.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
        public Vector2 offsetMin { get => anchoredPosition - Vector2.Scale(sizeDelta, pivot); set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); } }
        public Vector2 offsetMax { get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); } }
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }
        /// <summary>
        /// This writes sizeDelta directly. Unity subtracts the parent size spanned by the anchors,
        /// so the result agrees only when anchorMin equals anchorMax on that axis.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size) { if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size; }
        /// <summary>
        /// The inset and the exact edge are ignored, and only the size on that edge's axis is set.
        /// Unity also moves the anchors to that edge and places the rect at the inset from it.
        /// </summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size) => SetSizeWithCurrentAnchors(edge == Edge.Left || edge == Edge.Right ? Axis.Horizontal : Axis.Vertical, size);
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin)); corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax)); corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
        public void ForceUpdateRectTransforms() { }
    }
}
