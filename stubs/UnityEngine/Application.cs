// Stand-in for Unity's Application, SystemInfo, Debug, PlayerPrefs and Gizmos; values come
// from the StandIn settings, logs go to stderr, PlayerPrefs to PlayerPrefs.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string msg, string trace, LogType type) => logMessageReceived?.Invoke(msg, trace, type);
        internal static void ClearLog() => logMessageReceived = null;

        public static string persistentDataPath { get { Directory.CreateDirectory(StandIn.PersistentDataPath); return StandIn.PersistentDataPath; } }
        public static RuntimePlatform platform => StandIn.Platform;
        public static bool isEditor => StandIn.IsEditor;
        public static bool isPlaying => true;
        public static string version => "1.0.39"; // the save migrations (UserProperty.DataModifyByUpdate) end at revision 38
        public static SystemLanguage systemLanguage => StandIn.SystemLanguage;
        public static NetworkReachability internetReachability =>
            StandIn.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        public static int targetFrameRate { get; set; } = -1;
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        public static void Quit() { StandIn.QuitRequested = true; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = 18
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => StandIn.DeviceId;
        public static string deviceModel => "StandIn Device";
        public static string operatingSystem => StandIn.Platform == RuntimePlatform.IPhonePlayer ? "iOS 14.0" : "Android OS 10 / API-29";
    }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            string msg = message?.ToString() ?? "Null";
            if (type != LogType.Log || Environment.GetEnvironmentVariable("ZM_LOG") == "1")
                Console.Error.WriteLine("[" + type + "] " + msg);
            Application.RaiseLog(msg, "", type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store S => store ??= System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Store>(System.IO.File.ReadAllText(File)) : new Store();
        internal static void Clear() => store = null;

        public static void SetInt(string key, int value) { DeleteKey(key); S.ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); S.floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); S.strings[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => S.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
        public static void DeleteKey(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }
        public static void DeleteAll() { store = new Store(); }
        public static void Save()
        {
            if (store != null) System.IO.File.WriteAllText(File, JsonSerializer.Serialize(store));
        }
    }
}
