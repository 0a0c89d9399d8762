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
        /// <summary>
        /// Always this fixed string, whereas Unity reports the version set in its player settings.
        /// </summary>
        public static string version => "1.0.39"; // the save migrations (UserProperty.DataModifyByUpdate) end at revision 38
        public static SystemLanguage systemLanguage => StandIn.SystemLanguage;
        public static NetworkReachability internetReachability =>
            StandIn.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only logs the link, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        /// <summary>
        /// Only sets a flag, whereas Unity shuts the player down.
        /// </summary>
        public static void Quit() { StandIn.QuitRequested = true; }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }
    /// <summary>
    /// Unity's Assert member is missing here.
    /// </summary>
    public enum LogType { Error, Warning = 2, Log, Exception }
    public enum SystemLanguage
    {
        Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23,
        Russian = 30, Spanish = 34, Thai = 36, ChineseSimplified = 40, ChineseTraditional = 41
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => StandIn.DeviceId;
        public static string deviceModel => "StandIn Device";
    }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            string msg = message?.ToString() ?? "Null";
            // Plain Log messages reach stderr only when ZM_LOG is 1, while warnings, errors and
            // exceptions always do.
            if (type != LogType.Log || Environment.GetEnvironmentVariable("ZM_LOG") == "1")
                Console.Error.WriteLine("[" + type + "] " + msg);
            Application.RaiseLog(msg, "", type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Draws nothing.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Stores ints only, whereas Unity's PlayerPrefs also keeps floats and strings.
        /// </summary>
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
        }
        static Store store;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store S => store ??= System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Store>(System.IO.File.ReadAllText(File)) : new Store();
        internal static void Clear() => store = null;

        public static void SetInt(string key, int value) { DeleteKey(key); S.ints[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => S.ints.ContainsKey(key);
        public static void DeleteKey(string key) { S.ints.Remove(key); }
        public static void Save()
        {
            if (store != null) System.IO.File.WriteAllText(File, JsonSerializer.Serialize(store));
        }
    }
}
