// Stand-in for UnityEngine.GameObject: components, hierarchy activation, tags, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates GameObject with a component list that starts with its transform; lookups skip
    /// destroyed components and walk the transform tree depth first, while activation changes,
    /// added components and broadcasts go through StandIn.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, asset;
        internal SceneManagement.SceneData scn;
        readonly Transform tr;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, whereas Unity creates a plain Transform.
            tr = new RectTransform();
            Attach(tr);
            scn = SceneManagement.SceneManager.ForNewObject;
            StandIn.objs.Add(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => self;
        public bool activeInHierarchy => self && !destroyed && (tr.par == null ? !asset : tr.par.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            StandIn.Refresh(this);
        }

        void Attach(Component c) { c.go = this; comps.Add(c); c.OnAttach(); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t)) return tr;
            var c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            StandIn.Refresh(this);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t) => comps.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
        public T[] GetComponents<T>() => comps.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>() { for (var t = tr; t != null; t = t.par) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; } return default; }

        // This object and its descendants, depth first; inactive branches only when asked.
        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !ActiveChain()) yield break;
            yield return this;
            foreach (Transform ch in tr.kids.ToArray())
                foreach (var g in ch.gameObject.Tree(includeInactive)) yield return g;
        }
        bool ActiveChain() => self && (tr.par == null || tr.par.gameObject.ActiveChain());

        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (var g in Tree(false).ToArray()) any |= StandIn.SendAll(g, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
    }
}
