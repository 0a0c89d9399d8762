// Stand-in for UnityEngine.SceneManagement: scenes are not written; loading "Scene_X" builds a
// root object holding the component type named "Scene_X", its inspector fields filled by Resources.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal string name;
        internal bool loaded = true;
    }

    public struct Scene
    {
        internal readonly SceneData d;
        internal Scene(SceneData d) { this.d = d; }
        public bool isLoaded => d != null && d.loaded;
        public int handle => d?.GetHashCode() ?? 0;
        public GameObject[] GetRootGameObjects()
        {
            var d = this.d;
            // A scene that is not loaded, or has no data, gives an empty array here, while Unity
            // throws an ArgumentException for a scene that is not loaded.
            return StandIn.objs.Where(g => !g.destroyed && g.transform.parent == null && g.scn == d && d != null).ToArray();
        }
        public override bool Equals(object o) => o is Scene s && s.d == d;
        public override int GetHashCode() => handle;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal static readonly SceneData DontDestroy = new SceneData { name = "DontDestroyOnLoad" };
        static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly List<AsyncOperation> ops = new List<AsyncOperation>();
        static SceneData active, loading;
        internal static SceneData ForNewObject => loading ?? active;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetSceneByName(string name) => new Scene(scenes.LastOrDefault(s => s.name == name));
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            var prev = active;
            if (prev == scene.d) return true;
            active = scene.d;
            activeSceneChanged?.Invoke(new Scene(prev), scene);
            return true;
        }

        /// <summary>
        /// The whole load runs at the start of the next frame's Tick, while Unity may spread an
        /// async load over several frames.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(() => Load(sceneName, mode));
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => Queue(() => Unload(scene.d));

        static AsyncOperation Queue(Action run)
        {
            var op = new AsyncOperation { run = run };
            ops.Add(op);
            return op;
        }

        // Runs at the start of each frame: async loads/unloads queued during the last frame complete now.
        internal static void Tick()
        {
            var now = ops.ToArray();
            ops.Clear();
            foreach (var op in now)
            {
                try { op.Finish(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static Scene Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single) foreach (var s in scenes.ToArray()) Unload(s);
            var sd = new SceneData { name = name };
            scenes.Add(sd);
            GameObject root;
            var outer = loading;
            loading = sd;
            StandIn.building++;
            try
            {
                root = new GameObject(name);
                var t = Resources.FindType(name);
                if (t != null && typeof(Component).IsAssignableFrom(t)) Resources.Fill(root.AddComponent(t), new List<Type> { t }, null);
                else Debug.LogWarning("Scene " + name + " has no component type of that name");
            }
            finally { StandIn.building--; loading = outer; }
            StandIn.Refresh(root);
            var scene = new Scene(sd);
            if (mode == LoadSceneMode.Single) SetActiveScene(scene);
            return scene;
        }

        static void Unload(SceneData sd)
        {
            if (sd == null || !sd.loaded) return;
            foreach (var g in new Scene(sd).GetRootGameObjects()) StandIn.Kill(g);
            sd.loaded = false;
            scenes.Remove(sd);
            if (active == sd) active = scenes.FirstOrDefault();
        }

        internal static void Clear()
        {
            scenes.Clear();
            ops.Clear();
            active = loading = null;
            activeSceneChanged = null;
        }
    }
}
