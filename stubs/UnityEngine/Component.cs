// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (coroutines).
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Only part of Unity's Component members exist here: for example, GetComponents and
    /// SendMessage are absent, and BroadcastMessage has just the one overload.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, on, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public bool CompareTag(string t) => go.CompareTag(t);
        internal virtual bool enabledRaw { get => true; set { } }
        internal virtual void OnAttach() { }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        bool en = true;
        internal override bool enabledRaw { get => en; set => en = value; }
        public bool enabled
        {
            get => en;
            set { if (en == value) return; en = value; StandIn.Refresh(go); }
        }
        public bool isActiveAndEnabled => en && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);
        public void StopCoroutine(IEnumerator routine) => Coroutine.Stop(this, c => c.root == routine);
        public void StopCoroutine(Coroutine routine) => Coroutine.Stop(this, c => c == routine);
        public void StopAllCoroutines() => Coroutine.Stop(this, c => true);
    }
}
