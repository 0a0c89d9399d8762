// Stand-ins for Unity's built-in components and assets: Camera, Canvas, renderers, sprites,
// text meshes, particles, audio (no device), Animator/Animation (no animation), ScriptableObject.
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Falls back to any enabled camera when none is tagged MainCamera, whereas Unity returns
        /// null in that case.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().Where(c => c.enabled)
            .OrderBy(c => c.CompareTag("MainCamera") ? 0 : 1).FirstOrDefault();
        public float orthographicSize { get; set; } = 5;
        public float farClipPlane { get; set; } = 1000;
        public float aspect => (float)Screen.width / Screen.height;
        // the game's view spans world y 0..10 (newbies roll up to y 4..8, a boss enters at y 9, the lobby scrolls down to y 1.75)
        internal override void OnAttach() { if (transform.localPosition == Vector3.zero) transform.localPosition = new Vector3(0, 5, -10); }

        /// <summary>
        /// Always uses orthographic math and ignores the camera's rotation, unlike Unity.
        /// </summary>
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

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        internal override void OnAttach() => ((RectTransform)transform).sizeDelta = new Vector2(Screen.width, Screen.height);
    }
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public class Renderer : Behaviour { }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class Sprite : Object { }
    public class Texture : Object { }
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(data);
        public override string ToString() => text;
    }
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// Stop and Emit do nothing.
        /// </summary>
        public void Stop() { }
        public void Emit(int count) { }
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
        public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime < start + clip.length);
        public void Play() { playing = true; start = Time.unscaledTime; }
        /// <summary>
        /// Ignored: no sound, and isPlaying does not change.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void Pause() { playing = false; }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1;
        /// <summary>
        /// Plays nothing and stores no parameters or states.
        /// </summary>
        public void Play(string stateName) { }
        public void Play(string stateName, int layer) { }
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
    }
    public sealed class Animation : Behaviour { }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }
}
