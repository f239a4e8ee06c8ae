// Stand-in for UnityEngine.Time, Debug, Application, PlayerPrefs, Input (legacy, driven by the host),
// Cursor and AsyncOperation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Here this only moves forward by the dt given to Advance, like unscaledTime; in Unity it
        /// is real elapsed wall-clock time since startup, regardless of frames.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0; timeScale = 1; frameCount = 0; }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt; realtimeSinceStartup += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static partial class Debug
    {
        /// <summary>Everything logged since the last Engine.Reset, for a run to read.</summary>
        public static readonly List<(LogType type, string message)> Logs = new List<(LogType, string)>();
        public static bool Quiet { get; set; }
        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Logs.Add((type, text));
            if (!Quiet) Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        /// <summary>
        /// The context object is ignored here; in Unity it links the message to that object in the
        /// Console.
        /// </summary>
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);
        /// <summary>
        /// Draws nothing in this stub; in Unity it draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0) { }
    }

    public static partial class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.GetTempPath();
        public static string dataPath => Directory.CreateDirectory(Path.Combine(persistentDataPath, "Assets")).FullName;   // the folder always exists in Unity
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
    }

    public static partial class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        internal static void Load()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }
        /// <summary>
        /// Every Set and DeleteKey writes the whole JSON file at once here; Unity keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        static void Put(string key, object v) { values[key] = JsonSerializer.SerializeToElement(v); Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) { values.Remove(key); Save(); }
        public static void SetInt(string key, int v) => Put(key, v);
        public static void SetString(string key, string v) => Put(key, v ?? "");
        public static int GetInt(string key, int def = 0) => values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : def;
        public static string GetString(string key, string def = "") => values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : def;
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static partial class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal void Complete() { progress = 1f; isDone = true; }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
    }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); pendingDown.Clear(); pendingUp.Clear(); axes.Clear();
            mousePosition = Vector3.zero;
        }
        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in pendingDown) { if (held.Add(k)) down.Add(k); }
            foreach (var k in pendingUp) { if (held.Remove(k)) up.Add(k); }
            pendingDown.Clear(); pendingUp.Clear();
        }
        /// <summary>Host: the key (or mouse button, KeyCode.Mouse0..2) goes down in the next frame and is held.</summary>
        public static void Press(KeyCode key) => pendingDown.Add(key);
        /// <summary>Host: the key goes up in the next frame.</summary>
        public static void Release(KeyCode key) => pendingUp.Add(key);
        /// <summary>Host: sets an axis (Horizontal, Vertical, Mouse X, Mouse Y, Mouse ScrollWheel) until set again.</summary>
        public static void SetAxis(string axis, float value) => axes[axis] = value;

        /// <summary>
        /// Settable so the host can move the pointer; in Unity this property is read-only and
        /// follows the real mouse.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Always 0 here, so touch-driven code never runs; Unity reports the current touches on
        /// touch devices.
        /// </summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetMouseButton(int b) => held.Contains(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => down.Contains(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => up.Contains(KeyCode.Mouse0 + b);
        public static float GetAxis(string axis) => axes.TryGetValue(axis, out var v) ? v : 0f;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
