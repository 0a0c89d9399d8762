// Host API of the Unity stand-in (not Unity API): the player loop, message dispatch by
// reflection, simulated input, and the settings the stand-in reads from the environment.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StandIn
    {
        // ---- settings ----
        static string Env(string k, string d) => Environment.GetEnvironmentVariable(k) is string v && v != "" ? v : d;
        public static string PersistentDataPath { get; set; } = Path.GetFullPath(Env("ZM_DATA_DIR", "userdata"));
        public static RuntimePlatform Platform { get; set; } = Enum.Parse<RuntimePlatform>(Env("ZM_PLATFORM", "Android"));
        public static SystemLanguage SystemLanguage { get; set; } = Enum.Parse<SystemLanguage>(Env("ZM_LANGUAGE", "English"));
        // this machine's own id, as Unity's is a hash of the device's; no setting changes it
        public static string DeviceId { get; set; } = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName)));
        public static bool IsEditor { get; set; } = Env("ZM_EDITOR", "0") == "1";
        public static bool InternetReachable { get; set; } = true;
        public static bool IsEUNetwork { get; set; } = Env("ZM_EU", "0") == "1";
        /// <summary>
        /// Every frame advances time by this fixed amount, so Time.deltaTime never varies the way
        /// Unity's measured frame time does.
        /// </summary>
        public static float FrameTime { get; set; } = 1f / 30;
        public static bool QuitRequested { get; internal set; }

        // ---- world state ----
        internal static readonly List<GameObject> objs = new List<GameObject>();
        internal static readonly List<(Object o, float t)> pendingDestroy = new List<(Object, float)>();
        internal static int building;
        static GameObject mouseTarget;

        public static void Reset()
        {
            foreach (var g in objs.ToArray()) if (!g.destroyed && g.transform.parent == null) Kill(g);
            objs.Clear();
            pendingDestroy.Clear();
            Coroutine.Clear();
            Physics2D.touching.Clear();
            SceneManager.Clear();
            Resources.Clear();
            PlayerPrefs.Clear();
            Time.Clear();
            Input.Clear();
            Application.ClearLog();
            mouseTarget = null;
            QuitRequested = false;
        }

        public static void Boot(string sceneName)
        {
            SceneManager.SetActiveScene(SceneManager.Load(sceneName, LoadSceneMode.Additive));
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }
        public static void Wait(float seconds) => Step(Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4)));

        static void Frame()
        {
            Time.Advance(FrameTime);
            Input.Advance();
            SceneManager.Tick();
            Mouse();
            var gos = objs.ToArray();
            foreach (var c in Live(gos))
                if (c.on && !c.started && c is MonoBehaviour)
                {
                    c.started = true;
                    Send(c, "Start", null);
                }
            foreach (var c in Live(gos)) if (c.on && c.started && c is MonoBehaviour) Send(c, "Update", null);
            Coroutine.Run(false);
            // No FixedUpdate is ever sent, and 2D physics steps once per frame after Update by the
            // frame's deltaTime. Unity instead runs FixedUpdate and physics on a fixed timestep
            // before Update.
            Physics2D.Simulate(Time.deltaTime);
            foreach (var c in Live(gos)) if (c.on && c.started && c is MonoBehaviour) Send(c, "LateUpdate", null);
            Coroutine.Run(true);
            var due = pendingDestroy.Where(p => p.t <= Time.time).ToList();
            pendingDestroy.RemoveAll(p => p.t <= Time.time);
            foreach (var p in due) Kill(p.o);
            objs.RemoveAll(g => g.destroyed);
        }
        static IEnumerable<Component> Live(GameObject[] gos)
        {
            foreach (var g in gos)
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.comps.ToArray()) if (!c.destroyed) yield return c;
        }

        // ---- host input ----
        public static GameObject Find(string name) => objs.LastOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        public static IEnumerable<GameObject> ActiveObjects() => objs.Where(g => !g.destroyed && g.activeInHierarchy).ToList();

        // nth (from 1) picks among the active objects of that name in their listing order; 0 the last one
        public static bool Click(string objectName, int nth = 0)
        {
            var g = nth > 0 ? ActiveObjects().Where(x => x.name == objectName).ElementAtOrDefault(nth - 1) : Find(objectName);
            if (g == null) return false;
            var b = g.GetComponent<UI.Button>();
            if (b != null)
            {
                if (!b.interactable || !b.isActiveAndEnabled) return false; // a disabled Button takes no click
                try { b.onClick.Invoke(); }
                catch (Exception e) { Debug.LogException(e); }
                return true;
            }
            SendAll(g, "OnMouseDown", null);
            SendAll(g, "OnMouseUp", null);
            SendAll(g, "OnMouseUpAsButton", null);
            return true;
        }
        static void Point(Vector3 world)
        {
            var cam = Camera.main;
            Input.mouse = cam != null ? cam.WorldToScreenPoint(world) : world;
        }
        public static void Tap(Vector3 worldPos)
        {
            Point(worldPos);
            Input.pendMouse[0] = true; Step();
            Input.pendMouse[0] = false; Step();
        }
        // The pointer moves along the screen path the two points have at the press, as a finger does
        // when the camera moves (the lobby scroller).
        public static void Drag(Vector3 fromWorld, Vector3 toWorld, int frames)
        {
            Point(toWorld); var to = Input.mouse;
            Point(fromWorld); var from = Input.mouse;
            Input.pendMouse[0] = true; Step();
            for (int i = 1; i <= frames; i++) { Input.mouse = Vector3.Lerp(from, to, (float)i / Math.Max(1, frames)); Step(); }
            Input.pendMouse[0] = false; Step();
        }
        public static void Hold(Vector3 worldPos, float seconds)
        {
            Point(worldPos);
            Input.pendMouse[0] = true; Wait(seconds);
            Input.pendMouse[0] = false; Step();
        }
        public static void Key(KeyCode key)
        {
            Input.pendKeys.Add(key); Step();
            Input.pendKeys.Remove(key); Step();
        }
        public static void ApplicationPause(bool paused)
        {
            foreach (var c in Live(objs.ToArray()).ToArray()) Send(c, "OnApplicationPause", paused);
        }
        public static void ApplicationQuit()
        {
            foreach (var c in Live(objs.ToArray()).ToArray()) Send(c, "OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        // OnMouseDown / OnMouseDrag / OnMouseUp(AsButton) to the collider under the pointer.
        static void Mouse()
        {
            if (Input.GetMouseButtonDown(0))
            {
                mouseTarget = Hit();
                if (mouseTarget != null) SendAll(mouseTarget, "OnMouseDown", null);
            }
            else if (Input.GetMouseButton(0) && mouseTarget != null) SendAll(mouseTarget, "OnMouseDrag", null);
            if (Input.GetMouseButtonUp(0) && mouseTarget != null)
            {
                var t = mouseTarget;
                mouseTarget = null;
                SendAll(t, "OnMouseUp", null);
                if (Hit() == t) SendAll(t, "OnMouseUpAsButton", null);
            }
        }
        static GameObject Hit()
        {
            var cam = Camera.main;
            if (cam == null) return null;
            Vector2 p = cam.ScreenToWorldPoint(Input.mousePosition);
            return Physics2D.OverlapPointAll(p).Select(c => c.gameObject)
                .OrderBy(g => g.transform.position.z).ThenByDescending(g => g.GetInstanceID()).FirstOrDefault();
        }

        // ---- lifecycle ----
        // Brings every component under g in line with its active/enabled state (Awake, OnEnable, OnDisable).
        internal static void Refresh(GameObject g)
        {
            if (building > 0 || g == null || g.destroyed) return;
            foreach (var c in g.comps.ToArray())
            {
                if (c.destroyed) continue;
                bool act = g.activeInHierarchy;
                if (act && !c.awoken) { c.awoken = true; Send(c, "Awake", null); }
                bool want = act && c.enabledRaw && g.activeInHierarchy && !c.destroyed;
                if (want && !c.on) { c.on = true; Send(c, "OnEnable", null); }
                else if (!want && c.on) { c.on = false; Send(c, "OnDisable", null); }
                if (!g.activeInHierarchy && c is MonoBehaviour m) m.StopAllCoroutines();
            }
            foreach (var k in g.transform.kids.ToArray()) Refresh(k.gameObject);
        }

        internal static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var tree = g.Tree(true).ToList();
                foreach (var x in tree)
                    foreach (var c in x.comps.ToArray())
                    {
                        if (c.on) { c.on = false; Send(c, "OnDisable", null); }
                        if (c is MonoBehaviour m) m.StopAllCoroutines();
                    }
                foreach (var x in tree)
                    foreach (var c in x.comps.ToArray())
                    {
                        if (c.awoken) Send(c, "OnDestroy", null);
                        c.destroyed = true;
                    }
                foreach (var x in tree) x.destroyed = true;
                var t = g.transform;
                if (t.par != null) { t.par.kids.Remove(t); t.par = null; }
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c.on) { c.on = false; Send(c, "OnDisable", null); }
                if (c.awoken) Send(c, "OnDestroy", null);
                if (c is MonoBehaviour m) m.StopAllCoroutines();
                c.destroyed = true;
                c.gameObject.comps.Remove(c);
            }
            else if (!(o is Component)) o.destroyed = true;
        }

        // ---- messages by reflection ----
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo FindMethod(Type t, string name, object arg)
        {
            if (!methods.TryGetValue((t, name), out var ms))
            {
                var l = new List<MethodInfo>();
                for (var x = t; x != null && x != typeof(Component); x = x.BaseType)
                    l.AddRange(x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
                methods[(t, name)] = ms = l.ToArray();
            }
            foreach (var m in ms)
            {
                var ps = m.GetParameters();
                if (ps.Length == 0 || (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
            }
            return null;
        }

        // Calls the named method on c if it has one; an exception is logged and swallowed.
        internal static bool Send(Component c, string name, object arg)
        {
            var m = FindMethod(c.GetType(), name, arg);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            catch (Exception ex) { Debug.LogException(ex); }
            return true;
        }
        internal static bool SendAll(GameObject g, string name, object arg)
        {
            bool any = false;
            foreach (var c in g.comps.ToArray()) if (!c.destroyed && c is MonoBehaviour) any |= Send(c, name, arg);
            return any;
        }
    }
}
