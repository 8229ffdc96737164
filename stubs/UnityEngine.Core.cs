// Stand-in for the core of the Unity engine (UnityEngine): Object, GameObject, Component,
// Transform, Behaviour, MonoBehaviour, the messages sent by name, coroutines, Invoke and the frame
// loop (EngineLoop) that the example and the tests drive with a fixed step. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().Name + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => id;

        public static void Destroy(Object obj, float t = 0)
        {
            if (IsNull(obj)) return;
            if (t > 0) EngineLoop.Schedule(t, false, () => Destroy(obj));
            else EngineLoop.pendingDestroy.Add(obj);
        }
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
        /// <summary>
        /// This stub does nothing, so the object gets no special treatment when scenes change;
        /// Unity keeps such an object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in EngineLoop.sceneObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type == typeof(GameObject)) { list.Add(go); continue; }
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) list.Add(c);
            }
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool inScene;
        /// <summary>
        /// Any string can be assigned here; Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] types) : this(name, true)
        {
            foreach (var t in types) AddComponent(t);
        }
        internal GameObject(string name, bool scene, bool rect = false)
        {
            this.name = name;
            inScene = scene;
            var tf = rect ? new RectTransform() : new Transform();
            tf.gameObject = this;
            components.Add(tf);
            if (scene) EngineLoop.sceneObjects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// This stub only compares strings, so an undefined tag just gives false; Unity reports an
        /// error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            EngineLoop.HierarchyChanged(this, before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => AddComponent(type, true);
        internal Component AddComponent(Type type, bool fill)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) ReplaceTransform(new RectTransform());
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (fill) Placeholders.Fill(c);
            if (inScene && activeInHierarchy && c is MonoBehaviour mb) EngineLoop.Wake(mb);
            return c;
        }
        internal void ReplaceTransform(Transform tf)
        {
            var old = transform;
            tf.gameObject = this;
            tf.CopyFrom(old);
            components[0] = tf;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (var ch in t.children.ToArray()) Collect(ch, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null && !(c is Object o && o == null)) return c;
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored, so RequireReceiver raises nothing when no behaviour
            // has the method, unlike Unity, which logs an error. The object's active state is not
            // checked either, while Unity sends no message to inactive objects.
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Messages.Send(mb, methodName, value);
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public static GameObject Find(string name)
        {
            foreach (var go in EngineLoop.sceneObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (!name.Contains('/')) { if (go.name == name) return go; }
                else if (go.transform.parent == null)
                {
                    var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                    if (go.name == parts[0]) { var t = go.transform.Find(parts[1]); if (t != null) return t.gameObject; }
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get => go; internal set => go = value; }
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && go != null && go.inScene && go.activeInHierarchy && mb.awoken)
                {
                    if (value) { EngineLoop.Enable(mb); }
                    else Messages.Send(mb, "OnDisable");
                }
            }
        }
        public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTf;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;

        internal virtual void CopyFrom(Transform o)
        {
            m_LocalPosition = o.m_LocalPosition; m_LocalRotation = o.m_LocalRotation; m_LocalScale = o.m_LocalScale;
            parentTf = o.parentTf;
            if (parentTf != null) parentTf.children[parentTf.children.IndexOf(o)] = this;
            children.AddRange(o.children);
            foreach (var c in children) c.parentTf = this;
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentTf == null ? m_LocalPosition : parentTf.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parentTf == null ? value : parentTf.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTf == null ? m_LocalRotation : parentTf.rotation * m_LocalRotation;
            set => m_LocalRotation = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentTf == null ? m_LocalScale : Vector3.Scale(parentTf.lossyScale, m_LocalScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
            return parentTf == null ? v : parentTf.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var local = parentTf == null ? p : parentTf.InverseTransformPoint(p);
            var v = Quaternion.Inverse(m_LocalRotation) * (local - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Translate(Vector3 t, Space space = Space.Self) => position += space == Space.Self ? rotation * t : t;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 euler, Space space = Space.Self)
        {
            var q = Quaternion.Euler(euler);
            if (space == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
        public void LookAt(Transform target) => LookAt(target.position);

        public Transform parent { get => parentTf; set => SetParent(value, true); }
        public Transform root => parentTf == null ? this : parentTf.root;
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTf) return;
            bool before = go.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentTf?.children.Remove(this);
            parentTf = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (p != null && p.go.inScene && !go.inScene) EngineLoop.EnterScene(go);
            EngineLoop.HierarchyChanged(go, before);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) => Find(path);
        public int GetSiblingIndex() => parentTf == null ? 0 : parentTf.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (parentTf == null) return;
            var list = parentTf.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parentTf) if (t == p) return true;
            return false;
        }
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null); }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);

        internal override void CopyFrom(Transform o)
        {
            base.CopyFrom(o);
            if (o is RectTransform r) { m_SizeDelta = r.m_SizeDelta; pivot = r.pivot; }
        }
        public Vector2 anchoredPosition { get => new Vector2(localPosition.x, localPosition.y); set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        /// <summary>Stretched to the parent: the offsets of the rect's corners from the parent's (kept as size, centred).</summary>
        public Vector2 offsetMin { get => -m_SizeDelta / 2; set => StretchTo(value, offsetMax); }
        public Vector2 offsetMax { get => m_SizeDelta / 2; set => StretchTo(offsetMin, value); }
        void StretchTo(Vector2 min, Vector2 max)
        {
            var ps = parentTf is RectTransform p ? p.m_SizeDelta : Vector2.zero;
            m_SizeDelta = ps + max - min;
            anchoredPosition = (min + max) / 2;
        }
        public Rect rect => new Rect(-m_SizeDelta.x * pivot.x, -m_SizeDelta.y * pivot.y, m_SizeDelta.x, m_SizeDelta.y);
        public void SetSizeWithCurrentAnchors(RectTransform.Axis axis, float size)
        {
            // This stub writes the size straight into sizeDelta and ignores the anchors. Unity
            // makes the rect's size along the axis equal to the argument, and with stretched
            // anchors that is a different sizeDelta.
            if (axis == Axis.Horizontal) m_SizeDelta.x = size; else m_SizeDelta.y = size;
        }
        public enum Axis { Horizontal, Vertical }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// This stub only constructs the object, so no Awake or OnEnable is sent; Unity calls both
        /// on a newly created ScriptableObject.
        /// </summary>
        public static ScriptableObject CreateInstance(Type t) => (ScriptableObject)Activator.CreateInstance(t, true);
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            routines.Add(co);
            co.Advance();
            return co;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Messages.Find(GetType(), methodName);
            // A name with no matching method makes m null, so the Invoke call throws a
            // NullReferenceException; Unity logs that the coroutine could not be started.
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in routines.ToArray()) if (c.root == routine) c.Stop();
        }
        /// <summary>
        /// Any running coroutine whose generated enumerator class carries this method name is
        /// stopped, however it was started. Unity stops only coroutines that were started through
        /// the string overload.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            foreach (var c in routines.ToArray()) if (c.methodName == methodName) c.Stop();
        }
        public void StopAllCoroutines() { foreach (var c in routines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        public bool IsInvoking(string methodName) => EngineLoop.invokes.Any(i => i.owner == this && i.method == methodName);
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float time;
        float until = -1;
        public WaitForSecondsRealtime(float time) { this.time = time; }
        // As Unity's: timed from the first poll (when yielded) and reset when over, so it can be yielded again.
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.unscaledTime + time;
                if (Time.unscaledTime < until) return true;
                until = -1;
                return false;
            }
        }
    }
    public class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    /// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waiting;
        float waitUntil;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            methodName = routine.GetType().Name.Split('>')[0].TrimStart('<');
            stack.Push(routine);
        }

        internal void Stop() { done = true; owner.routines.Remove(this); }

        internal bool Ready(bool endOfFrame)
        {
            switch (waiting)
            {
                case null: return !endOfFrame;
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= waitUntil;
                case Coroutine c: return !endOfFrame && c.done;
                case CustomYieldInstruction y: return !endOfFrame && !y.keepWaiting;
                case AsyncOperation a: return !endOfFrame && a.isDone;
                // WaitForFixedUpdate falls to this default case, so the coroutine resumes in the
                // normal update pass of the next frame. Unity resumes it right after FixedUpdate.
                default: return !endOfFrame;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waiting = y;
                if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                else if (y is CustomYieldInstruction c) _ = c.keepWaiting; // polled once when yielded, as Unity does
                return;
            }
        }
    }

    /// <summary>Finds and calls a MonoBehaviour's message methods by name, private ones too.</summary>
    public static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return cache[(type, name)] = m;
        }

        public static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return;
            var ps = m.GetParameters();
            try
            {
                var r = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && mb.go.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    /// <summary>
    /// The frame loop. Step() runs one frame of `step` seconds of game time: Start, FixedUpdate,
    /// physics, Update, coroutines and Invoke, tweens, timers, LateUpdate, end-of-frame coroutines,
    /// then the destroys asked for during the frame.
    /// </summary>
    public static class EngineLoop
    {
        public static event Action Tweens, Timers, Physics, Cleared;
        public static float step = 1f / 30f;
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();

        internal class Invocation
        {
            public MonoBehaviour owner; public string method; public Action action;
            public float due, repeat; public bool unscaled;
        }

        public static void Step()
        {
            Time.Advance(step);
            RunStarts();
            ForEach("FixedUpdate");
            Physics?.Invoke();
            ForEach("Update");
            RunStarts();
            RunCoroutines(false);
            RunInvokes();
            Tweens?.Invoke();
            Timers?.Invoke();
            ForEach("LateUpdate");
            RunCoroutines(true);
            FlushDestroys();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / step));
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Destroys every scene object and clears the loop, so a new scene can be built.</summary>
        public static void Reset()
        {
            foreach (var go in sceneObjects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            sceneObjects.Clear(); behaviours.Clear(); pendingDestroy.Clear(); invokes.Clear();
            Time.Reset();
            Input.EndFrame();
            Cleared?.Invoke();
        }

        internal static void Schedule(float delay, bool unscaled, Action action) =>
            invokes.Add(new Invocation { action = action, due = (unscaled ? Time.unscaledTime : Time.time) + delay, repeat = -1, unscaled = unscaled });

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat) =>
            invokes.Add(new Invocation { owner = mb, method = method, due = Time.time + delay, repeat = repeat });

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if ((inv.unscaled ? Time.unscaledTime : Time.time) < inv.due || !invokes.Contains(inv)) continue;
                if (inv.owner != null && !inv.owner.destroyed && !inv.owner.isActiveAndEnabled && inv.repeat < 0) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0) inv.due += inv.repeat; else invokes.Remove(inv);
                if (inv.action != null) inv.action();
                else if (inv.owner == null || inv.owner.destroyed) invokes.Remove(inv);
                else Messages.Send(inv.owner, inv.method);
            }
        }

        static void RunStarts()
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.started || mb.destroyed || !mb.awoken || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                Messages.Send(mb, "Start");
            }
        }

        static void ForEach(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Messages.Send(mb, message);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed) continue;
                foreach (var co in mb.routines.ToArray())
                    if (!co.done && co.Ready(endOfFrame)) co.Advance();
            }
        }

        static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (var c in go.transform.children.ToArray()) DestroyNow(c.gameObject);
                foreach (var c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
                go.transform.parentTf?.children.Remove(go.transform);
                go.transform.parentTf = null;
                go.transform.destroyed = true;
                go.destroyed = true;
                sceneObjects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.isActiveAndEnabled && c.go.inScene) Messages.Send(mb, "OnDisable");
                if (mb.awoken) Messages.Send(mb, "OnDestroy");
                mb.StopAllCoroutines();
                invokes.RemoveAll(i => i.owner == mb);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            c.go.components.Remove(c);
        }

        internal static void EnterScene(GameObject go)
        {
            if (go.inScene) return;
            go.inScene = true;
            sceneObjects.Add(go);
            foreach (var c in go.transform.children.ToArray()) EnterScene(c.gameObject);
        }

        /// <summary>Awake (once) then OnEnable of a behaviour that has just become active.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                Messages.Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Messages.Send(mb, "OnEnable");
        }
        internal static void Enable(MonoBehaviour mb)
        {
            if (!mb.awoken) Wake(mb); else Messages.Send(mb, "OnEnable");
        }

        /// <summary>Sends Awake/OnEnable or OnDisable down a tree whose active state changed.</summary>
        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (!go.inScene) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            WalkActive(go, now);
        }
        static void WalkActive(GameObject go, bool active)
        {
            if (!go.activeSelf || go.destroyed) return;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (active) Wake(mb);
                else
                {
                    if (mb.awoken && mb.enabled) Messages.Send(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            }
            foreach (var ch in go.transform.children.ToArray()) WalkActive(ch.gameObject, active);
        }

        /// <summary>Wakes a tree that has just been placed in the scene (creation order, parents first).</summary>
        internal static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            WalkActive(go, true);
        }
    }
}
