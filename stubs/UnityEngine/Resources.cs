// Stand-in for UnityEngine.Resources: assets are JSON/text files under <app>/Resources.
// Also the stand-in's serialization: field copy for Instantiate, JSON field values, and the
// auto-fill of unassigned inspector references with blank objects (scenes and prefabs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static void Clear() => cache.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            bool text = typeof(TextAsset).IsAssignableFrom(type);
            string key = (text ? "t:" : "o:") + path;
            if (!cache.TryGetValue(key, out var o))
            {
                string file = Path.Combine(Root, path);
                if (text)
                {
                    // Only .txt, .csv, .bytes and .json files load as text here, while Unity also
                    // imports other text files, such as .xml and .yaml, as TextAsset.
                    var f = new[] { ".txt", ".csv", ".bytes", ".json" }.Select(e => file + e).FirstOrDefault(File.Exists);
                    if (f != null) o = new TextAsset(File.ReadAllBytes(f));
                }
                else if (File.Exists(file + ".json"))
                {
                    using var doc = JsonDocument.Parse(File.ReadAllText(file + ".json"));
                    o = ReadAsset(doc.RootElement);
                }
                else if (type == typeof(AudioClip) || type == typeof(Sprite)) o = (Object)Activator.CreateInstance(type);
                else if (type == typeof(Object)) return Load(path, typeof(TextAsset));
                if (o == null) return null;
                o.name = Path.GetFileName(path);
                cache[key] = o;
            }
            if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return type.IsInstanceOfType(o) ? o : null;
        }

        // ---- asset JSON ----
        static Object ReadAsset(JsonElement j)
        {
            if (!j.TryGetProperty("components", out _) && j.TryGetProperty("type", out var tn))
            {
                var so = ScriptableObject.CreateInstance(FindType(tn.GetString()));
                if (j.TryGetProperty("fields", out var f)) ApplyFields(so, f, null);
                return so;
            }
            var built = new List<(Component, JsonElement)>();
            GameObject root;
            StandIn.building++;
            try
            {
                root = Build(j, null, built);
                foreach (var (c, f) in built) ApplyFields(c, f, root);
                foreach (var (c, f) in built) Fill(c, new List<Type> { c.GetType() }, f.ValueKind == JsonValueKind.Object ? f.EnumerateObject().Select(p => p.Name).ToHashSet() : null);
            }
            finally { StandIn.building--; }
            root.asset = true;
            var tree = root.Tree(true).ToHashSet();
            StandIn.objs.RemoveAll(tree.Contains);
            return root;
        }

        static GameObject Build(JsonElement j, Transform parent, List<(Component, JsonElement)> built)
        {
            var g = new GameObject(Str(j, "name") ?? "GameObject") { tag = Str(j, "tag") ?? "Untagged" };
            if (j.TryGetProperty("active", out var a)) g.self = a.GetBoolean();
            var t = g.transform;
            t.SetParent(parent, false);
            if (j.TryGetProperty("components", out var cs))
                foreach (var c in cs.EnumerateArray())
                {
                    var type = FindType(Str(c, "type"));
                    if (type == null) { Debug.LogError("Unknown component type " + Str(c, "type")); continue; }
                    var comp = g.AddComponent(type);
                    if (c.TryGetProperty("enabled", out var en) && comp is Behaviour b) b.enabledRaw = en.GetBoolean();
                    built.Add((comp, c.TryGetProperty("fields", out var f) ? f : default));
                }
            if (j.TryGetProperty("position", out var p)) t.localPosition = (Vector3)Value(p, typeof(Vector3), null);
            if (j.TryGetProperty("rotation", out var r)) t.localEulerAngles = (Vector3)Value(r, typeof(Vector3), null);
            if (j.TryGetProperty("scale", out var s)) t.localScale = (Vector3)Value(s, typeof(Vector3), null);
            if (j.TryGetProperty("children", out var ch))
                foreach (var c in ch.EnumerateArray()) Build(c, t, built);
            return g;
        }
        static string Str(JsonElement j, string name) => j.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        static void ApplyFields(object target, JsonElement fields, GameObject root)
        {
            if (fields.ValueKind != JsonValueKind.Object) return;
            foreach (var p in fields.EnumerateObject())
            {
                var f = Serial.Field(target.GetType(), p.Name);
                if (f != null) { f.SetValue(target, Value(p.Value, f.FieldType, root)); continue; }
                var pr = target.GetType().GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (pr != null && pr.CanWrite) pr.SetValue(target, Value(p.Value, pr.PropertyType, root));
                else Debug.LogWarning("No field " + p.Name + " on " + target.GetType().Name);
            }
        }

        static object Value(JsonElement j, Type t, GameObject root)
        {
            if (j.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsEnum) return j.ValueKind == JsonValueKind.String ? Enum.Parse(t, j.GetString()) : Enum.ToObject(t, j.GetInt64());
            if (typeof(Object).IsAssignableFrom(t)) return Ref(j.GetString(), t, root);
            var et = Serial.Element(t);
            if (et != null)
            {
                var items = j.EnumerateArray().Select(e => Value(e, et, root)).ToList();
                return Serial.Collection(t, et, items);
            }
            if (j.ValueKind == JsonValueKind.Array && t.IsValueType)
                return Activator.CreateInstance(t, j.EnumerateArray().Select(e => (object)e.GetSingle()).ToArray());
            if (j.ValueKind == JsonValueKind.Object && !t.IsPrimitive && t != typeof(string))
            {
                var o = Serial.New(t);
                ApplyFields(o, j, root);
                return o;
            }
            return j.Deserialize(t);
        }

        // "res:Path" (asset or prefab in Resources) or "child:Sub/Path" (inside the prefab being read).
        static Object Ref(string s, Type t, GameObject root)
        {
            if (s == null) return null;
            Object o = null;
            if (s.StartsWith("res:")) o = Load(s.Substring(4), t == typeof(Object) || typeof(Component).IsAssignableFrom(t) ? typeof(GameObject) : t);
            else if (s.StartsWith("child:") && root != null)
            {
                var p = s.Substring(6);
                o = p == "" || p == "." ? root.transform : root.transform.Find(p);
            }
            if (o is Component c) o = c.gameObject;
            if (o is GameObject g && t != typeof(GameObject) && t != typeof(Object)) o = g.GetComponent(t);
            if (o == null) Debug.LogWarning("Unresolved reference " + s + " (" + t.Name + ")");
            return o;
        }

        internal static Type FindType(string name)
        {
            if (name == null) return null;
            if (types.TryGetValue(name, out var t)) return t;
            for (int pass = 0; pass < 2 && t == null; pass++)
            {
                if (pass == 1) try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
                var cands = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a == typeof(Object).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                    .Where(x => typeof(Object).IsAssignableFrom(x) && (x.Name == name || x.FullName == name)).ToList();
                t = cands.FirstOrDefault(x => x.FullName == name) ?? cands.FirstOrDefault();
            }
            if (t != null) types[name] = t;
            return t;
        }

        // Gives every unassigned inspector reference of c a blank object (see COORD "Scenes and Resources").
        internal static void Fill(Component c, List<Type> chain, ISet<string> skip)
        {
            foreach (var f in Serial.Fields(c.GetType()))
            {
                if (!Serial.Serialized(f) || Serial.Stub(f) || (skip != null && skip.Contains(f.Name))) continue;
                var v = f.GetValue(c);
                var et = Serial.Element(f.FieldType);
                if (et != null)
                {
                    if (!typeof(Object).IsAssignableFrom(et) || (v is ICollection col && col.Count > 0)) continue;
                    var one = Make(et, f.Name, c.gameObject, chain);
                    if (one != null) f.SetValue(c, Serial.Collection(f.FieldType, et, new List<object> { one }));
                }
                else if (typeof(Object).IsAssignableFrom(f.FieldType) && (Object)v == null)
                {
                    var one = Make(f.FieldType, f.Name, c.gameObject, chain);
                    if (one != null) f.SetValue(c, one);
                }
            }
        }

        static Object Make(Type t, string name, GameObject owner, List<Type> chain)
        {
            if (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject))
            {
                // An abstract engine type (Collider2D, Graphic) gets its first concrete kind by name.
                if (t.IsAbstract) t = typeof(Object).Assembly.GetTypes().Where(x => t.IsAssignableFrom(x) && !x.IsAbstract).OrderBy(x => x.Name).FirstOrDefault();
                if (t == null || t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
                if (typeof(Component).IsAssignableFrom(t) && (chain.Count > 4 || chain.Contains(t))) return null;
                // A script's collider (UIVerticalScroller.SelfCollider) is on its own object, where OnMouse* reach it;
                // a trigger, as a stray blank must not stop bodies.
                if (typeof(Collider2D).IsAssignableFrom(t)) { var own = (Collider2D)owner.AddComponent(t); own.isTrigger = true; return own; }
                // Each blank object sits in its own holder, so code that hides `x.transform.parent`
                // (a widget's container in the real scenes) does not hide the owner.
                var h = new GameObject(name + " holder");
                h.transform.SetParent(owner.transform, false);
                var g = new GameObject(name);
                g.transform.SetParent(h.transform, false);
                if (t == typeof(GameObject)) return g;
                var c = g.AddComponent(t);
                if (c is UI.Button) g.AddComponent<UI.Image>(); // a Unity button comes with its Image
                chain.Add(t);
                Fill(c, chain, null);
                chain.RemoveAt(chain.Count - 1);
                return c;
            }
            if (t.IsAbstract || typeof(ScriptableObject).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null) return null;
            var o = (Object)Activator.CreateInstance(t);
            o.name = name;
            return o;
        }
    }

    // Field rules shared by Instantiate, Resources and the scene filler.
    internal static class Serial
    {
        internal static bool Stub(FieldInfo f) => f.DeclaringType.Assembly == typeof(Object).Assembly;

        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (var x = t; x != null && x != typeof(Object) && x != typeof(Component) && x != typeof(Behaviour) && x != typeof(MonoBehaviour); x = x.BaseType)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
        internal static FieldInfo Field(Type t, string name) => Fields(t).FirstOrDefault(f => f.Name == name);

        internal static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && SerialType(f.FieldType);
        static bool SerialType(Type t)
        {
            var et = Element(t);
            if (et != null) return SerialType(et);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
                (!t.IsGenericType && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && (t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace == "UnityEngine"));
        }
        internal static Type Element(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        internal static object Collection(Type t, Type et, List<object> items)
        {
            if (t.IsArray)
            {
                var a = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            var l = (IList)Activator.CreateInstance(t);
            foreach (var i in items) l.Add(i);
            return l;
        }
        internal static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
            ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);

        // Instantiate: copies what Unity would serialize (everything for the stand-in's own
        // components), remapping references into the cloned hierarchy.
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType()))
                if (!f.IsInitOnly && (Stub(f) || Serialized(f)))
                    f.SetValue(dst, Copy(f.GetValue(src), map, 0));
        }
        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                // A UnityEvent is cloned as a new empty event here, so no listeners carry over.
                // Unity's Instantiate keeps the persistent listeners that were set in the
                // inspector.
                case UnityEventBase e: return Activator.CreateInstance(e.GetType());
                case string _: return v;
            }
            var t = v.GetType();
            var et = Element(t);
            if (et != null) return Collection(t, et, ((IEnumerable)v).Cast<object>().Select(x => Copy(x, map, depth)).ToList());
            if (t.IsPrimitive || t.IsEnum || !t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly || t.IsGenericType || depth > 8 || v is Delegate) return v;
            var c = New(t);
            // Inside a nested [Serializable] object every field is copied, including private
            // fields without [SerializeField]. Unity's Instantiate copies only the serialized
            // ones, and the rest start at their defaults in the clone.
            for (var x = t; x != null && x != typeof(object); x = x.BaseType)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(c, Copy(f.GetValue(v), map, depth + 1));
            return c;
        }
    }
}
