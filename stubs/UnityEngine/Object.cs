// Stand-in for UnityEngine.Object: identity, names, the "destroyed equals null" rule,
// Instantiate (whole-hierarchy clone with reference remapping), Destroy, Find*.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates UnityEngine.Object: each instance gets a sequential id, and == treats a destroyed
    /// object as null. Instantiate clones a whole GameObject tree, mapping every source object to
    /// its copy so that copied fields point into the clone, while Destroy only queues the object
    /// with a due time for StandIn.
    /// </summary>
    public class Object
    {
        static int ids;
        readonly int id = ++ids;
        internal bool destroyed;
        string _name = "";

        public virtual string name { get => _name; set => _name = value; }
        public int GetInstanceID() => id;
        public override int GetHashCode() => id;
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override string ToString() => name + " (" + GetType().Name + ")";

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null) return !Alive(b);
            if ((object)b == null) return !Alive(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, null);

        static T Clone<T>(T original, Transform parent, bool worldStays, (Vector3, Quaternion)? pose) where T : Object
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original is GameObject g ? g : original is Component c ? c.gameObject : null;
            var map = new Dictionary<Object, Object>();
            if (src == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                Serial.CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            GameObject root;
            StandIn.building++;
            try
            {
                root = CloneTree(src, map);
                root.name = src.name + "(Clone)";
                foreach (var p in map.ToArray())
                    if (p.Key is Component sc && !(sc is Transform)) Serial.CopyFields(sc, p.Value, map);
                var t = root.transform;
                t.SetParent(parent, false);
                if (pose != null) { t.position = pose.Value.Item1; t.rotation = pose.Value.Item2; }
                else if (parent == null || worldStays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            }
            finally { StandIn.building--; }
            StandIn.Refresh(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            g.self = src.self;
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.comps)
                if (!(c is Transform) && !c.destroyed)
                {
                    var n = g.AddComponent(c.GetType());
                    if (c is Behaviour b) ((Behaviour)n).enabledRaw = b.enabledRaw;
                    map[c] = n;
                }
            src.transform.CopyTo(g.transform);
            foreach (Transform ch in src.transform)
                CloneTree(ch.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (Alive(obj)) StandIn.pendingDestroy.Add((obj, Time.time + t));
        }
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target is Component c ? c.gameObject : target as GameObject;
            if (g == null) return;
            g.transform.root.gameObject.scn = SceneManagement.SceneManager.DontDestroy;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var r = new List<Object>();
            foreach (var g in StandIn.objs)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) r.Add(g);
                foreach (var c in g.comps) if (type.IsInstanceOfType(c) && !c.destroyed) r.Add(c);
            }
            return r.ToArray();
        }
    }

    public enum SendMessageOptions { DontRequireReceiver = 0, RequireReceiver = 1 }
    public enum Space { Self = 1 }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
