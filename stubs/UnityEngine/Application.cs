// Stand-in for the Unity engine (UnityEngine): Application, Debug, PlayerPrefs, Time, Input, Screen, Cursor, SystemInfo.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum SystemLanguage
    {
        Chinese = 6, English = 10, French = 14, German = 15, Russian = 30, Spanish = 34, Ukrainian = 38,
        ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public enum RuntimePlatform { Android = 11 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>The game runs as its Android build.</summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>Set by Quit(); the host reads it and ends the session.</summary>
        public static bool quitRequested;

        public static bool isPlaying => true;
        /// <summary>The stand-in store, ad and sign-in services answer on this machine, so they count as reachable; WWW still fails.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.navalgame";

        static string s_PersistentDataPath;
        /// <summary>GAME_PERSISTENT_DATA_PATH, else ~/.navalgame; created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    var env = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                    s_PersistentDataPath = string.IsNullOrEmpty(env)
                        ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".navalgame") : env;
                }
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            // Unity's property has no setter. Here a set replaces the cached path, and setting
            // null makes the next read resolve the path again from the environment.
            set => s_PersistentDataPath = value;
        }

        /// <summary>The language of the host's UI culture.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                // Only these languages are recognised, and any other UI culture gives Unknown,
                // whereas Unity names many more languages.
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    case "uk": return SystemLanguage.Ukrainian;
                    case "zh": return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK")
                        ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>Logs and sets quitRequested; the process keeps running.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit()");
            quitRequested = true;
        }

        /// <summary>
        /// This only logs the address, while Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        internal static void Reset()
        {
            quitRequested = false;
            logMessageReceived = null;
        }
    }

    /// <summary>Each message is written to Console.Out and raised on Application.logMessageReceived.</summary>
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message, "");
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message, "");
        public static void LogError(object message) => Write(LogType.Error, message, "");
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        static void Write(LogType type, object message, string stackTrace)
        {
            var text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
            Application.RaiseLog(text, stackTrace, type);
        }
    }

    /// <summary>Kept in playerprefs.json under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Data;
        static string s_File;

        static Dictionary<string, object> Data
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (s_Data == null || s_File != file)
                {
                    s_File = file;
                    s_Data = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : null;
                    s_Data = s_Data ?? new Dictionary<string, object>();
                }
                return s_Data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
            => Data.TryGetValue(key, out var v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f)
            => Data.TryGetValue(key, out var v) && (v is double || v is float) ? Convert.ToSingle(v) : defaultValue;
        public static void SetInt(string key, int value) { Data[key] = value; Save(); }
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void Save() => File.WriteAllText(Path.Combine(Application.persistentDataPath, "playerprefs.json"), JsonConvert.SerializeObject(Data));
    }

    /// <summary>Simulated clocks advanced by EngineLoop.Step (realtime is unscaled frame time, not the wall clock).</summary>
    public static class Time
    {
        internal static double s_Time, s_Unscaled, s_FixedTime;
        internal static float s_DeltaTime, s_UnscaledDeltaTime;
        internal static bool s_InFixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => s_InFixedStep ? fixedDeltaTime : s_DeltaTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float time => (float)(s_InFixedStep ? s_FixedTime : s_Time);
        public static float realtimeSinceStartup => (float)s_Unscaled;

        internal static void Advance(float frameTime)
        {
            s_UnscaledDeltaTime = frameTime;
            s_Unscaled += frameTime;
            // No cap is applied, so a long frame adds its full length to deltaTime. Unity limits
            // deltaTime to Time.maximumDeltaTime.
            s_DeltaTime = frameTime * timeScale;
            s_Time += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Time = s_Unscaled = s_FixedTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_InFixedStep = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    /// <summary>The device has no gyroscope: enabling it has no effect.</summary>
    public sealed class Gyroscope
    {
        public bool enabled { get => false; set { } }
    }

    /// <summary>State is set by the host (SetKey, SetMouse, SetAxis, mousePosition, touches); down/up edges are per Step.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_LastFrame = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly Gyroscope s_Gyro = new Gyroscope();

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Gyroscope gyro => s_Gyro;
        /// <summary>A phone: no mouse attached.</summary>
        public static bool mousePresent => false;

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) s_Held.Add(key); else s_Held.Remove(key);
        }

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        // The game keeps its key bindings as KeyCodes stored in ints (SaveDataSettings.keys) and passes them so.
        public static bool GetKey(int key) => GetKey((KeyCode)key);
        public static bool GetKeyDown(int key) => GetKeyDown((KeyCode)key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        /// <summary>
        /// This returns the value that was set, unchanged. Unity smooths keyboard axes toward their
        /// target over several frames.
        /// </summary>
        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static bool anyKey => s_Held.Count > 0;

        internal static void NextFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            foreach (var k in s_Held) if (!s_LastFrame.Contains(k)) s_Down.Add(k);
            foreach (var k in s_LastFrame) if (!s_Held.Contains(k)) s_Up.Add(k);
            s_LastFrame.Clear();
            s_LastFrame.UnionWith(s_Held);
        }

        internal static void Reset()
        {
            s_Held.Clear(); s_LastFrame.Clear(); s_Down.Clear(); s_Up.Clear(); s_Axes.Clear();
            mousePosition = Vector3.zero;
            touches = new Touch[0];
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = -2;
        public static bool lockCursor
        {
            get => Cursor.lockState == CursorLockMode.Locked;
            set => Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None;
        }

        /// <summary>
        /// The change takes effect at once. In Unity, Screen.width and Screen.height show the new
        /// size only once the current frame has finished.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            width = 1280; height = 720; fullScreen = true; sleepTimeout = -2;
        }
    }

    public enum CursorLockMode { None, Locked, Confined }
    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
        /// <summary>
        /// This does nothing, so the cursor image never changes.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    /// <summary>
    /// systemMemorySize comes from the memory that the .NET GC reports as available, and a
    /// container or runtime limit can lower that figure. Unity reports the device's physical
    /// memory.
    /// </summary>
    public static class SystemInfo
    {
        /// <summary>The host's memory in MB.</summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }
}
