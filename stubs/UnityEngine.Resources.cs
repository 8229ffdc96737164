// Stand-in for Unity's asset side (UnityEngine): Resources.Load from src/Resources (config tables
// and TextAssets from JSON, prefabs from the view files described in shared/engine.md, blank named
// placeholders for art and sound), JsonUtility, Instantiate's deep copy, and the blank placeholders
// that fill a game component's unset serialized references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Assets come from .json files under Application.dataPath/Resources rather than from Unity's
    /// built asset data. Prefabs are built from view files, and blank placeholders fill the unset
    /// references. Resources.Load caches each result by path and type. JsonUtility,
    /// Placeholders.Fill and Cloner (Instantiate's deep copy) all rely on Serial.Fields to decide
    /// which fields count as serialized, so a change to that rule affects loading, saving and
    /// cloning alike.
    /// </summary>
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }
    public class Sprite : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class AudioClip : Object { }
    public class Mesh : Object { }
    public class Material : Object
    {
        public Color color = Color.white;
        /// <summary>
        /// Only the colour is copied, whereas Unity's CopyPropertiesFromMaterial copies every
        /// property of the source material's shader.
        /// </summary>
        public void CopyPropertiesFromMaterial(Material mat) { color = mat.color; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// These attributes drop their arguments, whereas Unity's HeaderAttribute, TooltipAttribute and
    /// RangeAttribute keep them in public readonly fields (header, tooltip, min and max).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines = 3, int maxLines = 3) { } }
    [AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string name) { } }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>
        /// Without a type this loads a GameObject, whereas Unity's Resources.Load(path) returns the
        /// first asset at that path, whatever its type.
        /// </summary>
        public static Object Load(string path) => Load(path, typeof(GameObject));
        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out var o)) return o;
            // Only a .json file is looked for, so a TextAsset is read only from .json, while Unity
            // also imports .txt, .bytes and other text files. Unlike Unity, which gives null for a
            // missing asset, a missing prefab here still yields a placeholder object. Any type
            // other than TextAsset, ScriptableObject, GameObject or Component yields a blank named
            // instance whether or not a file exists.
            string file = Path.Combine(Application.dataPath, "Resources", path + ".json");
            bool exists = File.Exists(file);
            if (type == typeof(TextAsset)) o = exists ? new TextAsset(File.ReadAllText(file)) : null;
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (!exists) return null;
                var so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                o = so;
            }
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                // A missing prefab file gives a placeholder object here, carrying the game's
                // MonoBehaviour named like the file if there is one, where Unity's Load returns
                // null.
                var go = exists ? Views.Build(File.ReadAllText(file), path) : Placeholders.Prefab(path);
                o = type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            else o = Placeholders.Asset(type, Path.GetFileName(path));
            if (o != null) o.name = Path.GetFileName(path);
            return cache[(path, type)] = o;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        public static T FromJson<T>(string json) => (T)Serial.Read(JsonDocument.Parse(json, options).RootElement, typeof(T), null);
        public static object FromJson(string json, Type type) => Serial.Read(JsonDocument.Parse(json, options).RootElement, type, null);
        public static void FromJsonOverwrite(string json, object target) => Serial.Fill(JsonDocument.Parse(json, options).RootElement, target, null);
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            var w = new StringWriter();
            Serial.Write(w, obj);
            return prettyPrint ? JsonSerializer.Serialize(JsonDocument.Parse(w.ToString()).RootElement, new JsonSerializerOptions { WriteIndented = true }) : w.ToString();
        }
    }

    /// <summary>Unity's serialization rules: which fields are serialized, reading and writing them.</summary>
    internal static class Serial
    {
        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
                        yield return f;
        }

        internal static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            // Nested containers such as List<List<int>> or int[][] pass this check, since only the
            // element type is tested, whereas Unity's serializer skips fields of nested container
            // types.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
            return t.IsDefined(typeof(SerializableAttribute)) || t.IsValueType && t.Namespace == "UnityEngine";
        }

        internal static object Read(JsonElement e, Type t, Func<string, Type, object> reference)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : e.GetBoolean();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.ValueKind == JsonValueKind.String ? e.GetString() : (object)e.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(t)) return reference?.Invoke(e.GetString(), t);
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (var item in e.EnumerateArray()) list.Add(Read(item, et, reference));
                if (!t.IsArray) return list;
                var arr = Array.CreateInstance(et, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            // Unity's JsonUtility reads such structs only from objects with named fields, like
            // {"x":1,"y":2}. This stub also accepts the array form, filling public fields in the
            // order GetFields returns them and ignoring extra items.
            if (e.ValueKind == JsonValueKind.Array && t.IsValueType)
            {
                // Vectors and colours may be written as [x, y, z].
                var obj = Activator.CreateInstance(t);
                var fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
                int i = 0;
                foreach (var item in e.EnumerateArray()) if (i < fs.Length) fs[i].SetValue(obj, Convert.ChangeType(item.GetDouble(), fs[i++].FieldType));
                return obj;
            }
            var o = Activator.CreateInstance(t, true);
            return Fill(e, o, reference);
        }

        internal static object Fill(JsonElement e, object o, Func<string, Type, object> reference)
        {
            foreach (var f in Fields(o.GetType()))
                if (e.TryGetProperty(f.Name, out var v)) f.SetValue(o, Read(v, f.FieldType, reference));
            if (o is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
            return o;
        }

        internal static void Write(TextWriter w, object o)
        {
            switch (o)
            {
                case null: w.Write("null"); return;
                case string s: w.Write(JsonSerializer.Serialize(s)); return;
                case bool b: w.Write(b ? "true" : "false"); return;
                case Enum en: w.Write(Convert.ToInt64(en)); return;
                case IFormattable n when o.GetType().IsPrimitive: w.Write(n.ToString(null, System.Globalization.CultureInfo.InvariantCulture)); return;
                // A UnityEngine.Object is written as its name string, whereas Unity's
                // JsonUtility.ToJson writes an object reference as {"instanceID": ...}.
                case Object uo: w.Write(JsonSerializer.Serialize(uo.name)); return;
                case IList list:
                    w.Write('[');
                    for (int i = 0; i < list.Count; i++) { if (i > 0) w.Write(','); Write(w, list[i]); }
                    w.Write(']');
                    return;
            }
            if (o is ISerializationCallbackReceiver r) r.OnBeforeSerialize();
            w.Write('{');
            bool first = true;
            foreach (var f in Fields(o.GetType()))
            {
                if (!first) w.Write(',');
                first = false;
                w.Write(JsonSerializer.Serialize(f.Name) + ":");
                Write(w, f.GetValue(o));
            }
            w.Write('}');
        }
    }

    /// <summary>
    /// Blank placeholders: unset serialized references of a game component get a blank child
    /// named after the field (carrying the field's component type) or a blank asset; unset lists,
    /// strings and serializable classes become empty ones, as Unity's serializer leaves them.
    /// </summary>
    internal static class Placeholders
    {
        static int depth;
        static readonly Assembly stubs = typeof(Object).Assembly;

        internal static void Fill(Component c, ICollection<(Component, string)> keepNull = null)
        {
            if (c.GetType().Assembly == stubs || depth > 4) return;
            depth++;
            try
            {
                foreach (var f in Serial.Fields(c.GetType()))
                {
                    if (f.GetValue(c) != null || keepNull != null && keepNull.Contains((c, f.Name))) continue;
                    var t = f.FieldType;
                    if (t == typeof(string)) f.SetValue(c, "");
                    else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                    else if (t.IsGenericType) f.SetValue(c, Activator.CreateInstance(t));
                    else if (typeof(Object).IsAssignableFrom(t)) f.SetValue(c, Blank(c, f.Name, t));
                    else if (!t.IsValueType) f.SetValue(c, Activator.CreateInstance(t, true));
                }
            }
            finally { depth--; }
        }

        static Object Blank(Component owner, string name, Type t)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (t.IsAbstract) return null;
                var go = new GameObject(name, owner.go.inScene, owner.transform is RectTransform);
                go.transform.SetParent(owner.transform, false);
                if (t == typeof(GameObject)) return go;
                if (t == typeof(Transform)) return go.transform;
                // A blank of one of the game's own behaviours stays inactive until the game shows it,
                // so it does not run half-wired.
                if (t.Assembly != stubs) go.activeSelfValue = false;
                return go.AddComponent(t);
            }
            return Asset(t, name);
        }

        internal static Object Asset(Type t, string name)
        {
            if (t.IsAbstract || t == typeof(Object)) return null;
            var o = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        internal static Type GameType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Where(a => a != stubs)
                .Select(a => a.GetType(name)).FirstOrDefault(t => t != null && typeof(MonoBehaviour).IsAssignableFrom(t));

        internal static GameObject Prefab(string path)
        {
            string name = Path.GetFileName(path);
            var go = new GameObject(name, false);
            var t = GameType(name);
            if (t != null) go.AddComponent(t);
            return go;
        }
    }

    /// <summary>Builds a prefab from a view file (shared/engine.md: "View files").</summary>
    internal static class Views
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static Type Component(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x));
            if (t == null) throw new Exception("view: no component type " + name);
            return types[name] = t;
        }

        internal static GameObject Build(string json, string path)
        {
            var root = JsonDocument.Parse(json).RootElement;
            var fields = new List<(GameObject, JsonElement)>();
            var go = Node(root, null, fields);
            var keepNull = new HashSet<(Component, string)>();
            foreach (var (node, f) in fields) SetFields(node, go, f, keepNull);
            foreach (var c in go.GetComponentsInChildren<Component>(true)) Placeholders.Fill(c, keepNull);
            return go;
        }

        static GameObject Node(JsonElement n, Transform parent, List<(GameObject, JsonElement)> fields)
        {
            string name = n.TryGetProperty("name", out var nm) ? nm.GetString() : "GameObject";
            var comps = n.TryGetProperty("components", out var cs) ? cs.EnumerateArray().Select(x => x.GetString()).ToList() : new List<string>();
            var go = new GameObject(name, false, comps.Contains("RectTransform"));
            if (parent != null) go.transform.SetParent(parent, false);
            if (n.TryGetProperty("position", out var p)) go.transform.localPosition = (Vector3)Serial.Read(p, typeof(Vector3), null);
            if (n.TryGetProperty("rotation", out var r)) go.transform.localEulerAngles = (Vector3)Serial.Read(r, typeof(Vector3), null);
            if (n.TryGetProperty("scale", out var s))
                go.transform.localScale = s.ValueKind == JsonValueKind.Number ? Vector3.one * s.GetSingle() : (Vector3)Serial.Read(s, typeof(Vector3), null);
            foreach (var c in comps) if (c != "RectTransform" && c != "Transform") go.AddComponent(Component(c), false);
            if (n.TryGetProperty("fields", out var f)) fields.Add((go, f));
            if (n.TryGetProperty("children", out var ch))
                foreach (var child in ch.EnumerateArray())
                {
                    int repeat = child.TryGetProperty("repeat", out var rp) ? rp.GetInt32() : 0;
                    if (repeat == 0) { Node(child, go.transform, fields); continue; }
                    string text = child.GetRawText();
                    for (int i = 0; i < repeat; i++) Node(JsonDocument.Parse(text.Replace("$i", i.ToString())).RootElement, go.transform, fields);
                }
            if (n.TryGetProperty("active", out var a) && !a.GetBoolean()) go.activeSelfValue = false;
            return go;
        }

        static GameObject FindPath(GameObject node, GameObject root, string path)
        {
            if (path == "." || path == "") return node;
            if (path == "/") return root;
            return node.transform.Find(path)?.gameObject ?? root.transform.Find(path)?.gameObject
                ?? throw new Exception("view: no node " + path + " from " + node.name);
        }

        static object Ref(GameObject go, Type t)
        {
            if (t == typeof(GameObject)) return go;
            if (t == typeof(Transform)) return go.transform;
            return go.GetComponent(t) ?? throw new Exception("view: " + go.name + " has no " + t.Name);
        }

        /// <summary>Sets the node's fields; a reference set to null stays null (no blank placeholder).</summary>
        static void SetFields(GameObject node, GameObject root, JsonElement fields, HashSet<(Component, string)> keepNull)
        {
            foreach (var prop in fields.EnumerateObject())
            {
                if (prop.Name == "onClick") { Clicks(node, root, prop.Value); continue; }
                FieldInfo f = null;
                Component owner = null;
                foreach (var c in node.components)
                {
                    f = Serial.Fields(c.GetType()).FirstOrDefault(x => x.Name == prop.Name);
                    if (f != null) { owner = c; break; }
                }
                if (f == null) throw new Exception("view: no field " + prop.Name + " on " + node.name);
                if (prop.Value.ValueKind == JsonValueKind.Null) keepNull.Add((owner, f.Name));
                else f.SetValue(owner, Value(node, root, prop.Value, f.FieldType, f.Name));
            }
        }

        static object Value(GameObject node, GameObject root, JsonElement v, Type t, string fieldName)
        {
            bool isList = t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
            var et = t.IsArray ? t.GetElementType() : isList ? t.GetGenericArguments()[0] : t;
            if (!typeof(Object).IsAssignableFrom(et)) return Serial.Read(v, t, (p, rt) => Ref(FindPath(node, root, p), rt));
            if (!isList) return Ref(FindPath(node, root, v.GetString()), t);
            var items = new List<object>();
            if (v.ValueKind == JsonValueKind.Number)
                for (int i = 0; i < v.GetInt32(); i++) items.Add(Placeholders.Asset(et, fieldName + i));
            else if (v.ValueKind == JsonValueKind.String && v.GetString().EndsWith("/*"))
                foreach (Transform ch in FindPath(node, root, v.GetString().Substring(0, v.GetString().Length - 2)).transform) items.Add(Ref(ch.gameObject, et));
            else foreach (var p in v.EnumerateArray()) items.Add(Ref(FindPath(node, root, p.GetString()), et));
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
            foreach (var i in items) list.Add(i);
            if (!t.IsArray) return list;
            var arr = Array.CreateInstance(et, list.Count);
            list.CopyTo(arr, 0);
            return arr;
        }

        /// <summary>"onClick": ["path:Type.Method", "path:Type.Method(2)"] - a button's persistent calls.</summary>
        static void Clicks(GameObject node, GameObject root, JsonElement v)
        {
            var button = node.GetComponent<UI.Button>() ?? throw new Exception("view: onClick on " + node.name + " without Button");
            foreach (var e in v.EnumerateArray())
            {
                var s = e.GetString();
                int colon = s.LastIndexOf(':');
                var target = FindPath(node, root, s.Substring(0, colon));
                var call = s.Substring(colon + 1);
                int dot = call.IndexOf('.'), paren = call.IndexOf('(');
                var pc = new Events.PersistentCall
                {
                    target = target.GetComponent(Component(call.Substring(0, dot))),
                    methodName = paren < 0 ? call.Substring(dot + 1) : call.Substring(dot + 1, paren - dot - 1),
                };
                if (paren >= 0) { pc.hasArgument = true; pc.intArgument = int.Parse(call.Substring(paren + 1).TrimEnd(')')); }
                button.onClick.persistentCalls.Add(pc);
            }
        }
    }

    /// <summary>Instantiate: a deep copy of a tree whose inner references point into the copy.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original is GameObject g ? g : original is Component c ? c.gameObject : null;
            if (src == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(src, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component sc && !(pair.Key is Transform)) CopyFields(sc, (Component)pair.Value, map);
            root.name = src.name + "(Clone)";
            bool stays = worldStays || parent == null;
            if (stays && pos == null) { root.transform.position = src.transform.position; root.transform.rotation = src.transform.rotation; }
            if (parent != null)
            {
                root.transform.parentTf = parent;
                parent.children.Add(root.transform);
                if (worldStays && pos == null) { root.transform.position = src.transform.position; root.transform.rotation = src.transform.rotation; }
            }
            if (pos != null) root.transform.position = pos.Value;
            if (rot != null) root.transform.rotation = rot.Value;
            if (parent == null || parent.go.inScene)
            {
                EngineLoop.EnterScene(root);
                EngineLoop.WakeTree(root);
            }
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false, src.transform is RectTransform) { tag = src.tag, layer = src.layer };
            go.activeSelfValue = src.activeSelfValue;
            var tf = go.transform;
            tf.m_LocalPosition = src.transform.m_LocalPosition;
            tf.m_LocalRotation = src.transform.m_LocalRotation;
            tf.m_LocalScale = src.transform.m_LocalScale;
            if (src.transform is RectTransform sr) ((RectTransform)tf).sizeDelta = sr.sizeDelta;
            map[src] = go;
            map[src.transform] = tf;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CopyTree(child.gameObject, map);
                cc.transform.parentTf = tf;
                tf.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in Serial.Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
            }
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (v is IList list)
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (var item in list) copy.Add(CopyValue(item, map));
                if (!t.IsArray) return copy;
                var arr = Array.CreateInstance(et, copy.Count);
                copy.CopyTo(arr, 0);
                return arr;
            }
            var dst = Activator.CreateInstance(t, true);
            CopyFields(v, dst, map);
            return dst;
        }
    }
}
