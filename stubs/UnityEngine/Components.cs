// Stand-ins for Unity's built-in components and assets: Camera, Canvas, renderers, sprites,
// text meshes, particles, audio (records what is played, no device), Animator/Animation
// (record the last state and parameters, no animation), ScriptableObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().Where(c => c.enabled)
            .OrderBy(c => c.CompareTag("MainCamera") ? 0 : 1).FirstOrDefault();
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5;
        public float farClipPlane { get; set; } = 1000;
        public float aspect => (float)Screen.width / Screen.height;
        // the game's view spans world y 0..10 (newbies roll up to y 4..8, a boss enters at y 9, the lobby scrolls down to y 1.75)
        internal override void OnAttach() { if (transform.localPosition == Vector3.zero) transform.localPosition = new Vector3(0, 5, -10); }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * w, c.y + (p.y / Screen.height * 2 - 1) * h, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(((p.x - c.x) / w + 1) / 2 * Screen.width, ((p.y - c.y) / h + 1) / 2 * Screen.height, p.z - c.z);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        internal override void OnAttach() => ((RectTransform)transform).sizeDelta = new Vector2(Screen.width, Screen.height);
    }
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Renderer : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }
    public sealed class MeshRenderer : Renderer { }

    public sealed class Sprite : Object { }
    public class Texture : Object { }
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
        public override string ToString() => text;
    }
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public int particleCount { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() { isPlaying = false; particleCount = 0; }
        public void Emit(int count) { particleCount += count; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }
    public sealed class AudioSource : Behaviour
    {
        float start;
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public List<AudioClip> played { get; } = new List<AudioClip>();
        public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime < start + clip.length);
        public void Play() { playing = true; start = Time.unscaledTime; played.Add(clip); }
        public void PlayOneShot(AudioClip c) => played.Add(c);
        public void PlayOneShot(AudioClip c, float volumeScale) => played.Add(c);
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public float speed { get; set; } = 1;
        public string state { get; private set; }
        public string lastTrigger { get; private set; }
        public void Play(string stateName) => state = stateName;
        public void Play(string stateName, int layer) => state = stateName;
        public void SetTrigger(string name) { lastTrigger = name; values[name] = true; }
        public void SetBool(string name, bool value) => values[name] = value;
        public bool GetBool(string name) => values.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
    }
    public sealed class Animation : Behaviour
    {
        public string lastPlayed { get; private set; }
        public bool isPlaying => false;
        public bool Play() => true;
        public bool Play(string animation) { lastPlayed = animation; return true; }
        public void Stop() { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }
}
