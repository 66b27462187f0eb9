// Stand-in for Unity's Time, Debug, Application, Input and attributes, and for the hInput package
// (buttons and axes by name over Input). Not their code; written from the calls that the project makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, unscaledDeltaTime;
        public static float timeScale = 1f;
        public static int frameCount;

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        private static void Write(string kind, object message)
            => Console.WriteLine(kind + (message?.ToString() ?? "Null").Replace("\r", "").Replace('\n', ' '));

        /// <summary>
        /// The context object is ignored and line breaks become spaces, so each message is one
        /// console line, whereas Unity's editor uses the context to highlight the object.
        /// </summary>
        public static void Log(object message, Object context = null) => Write("", message);
        public static void LogWarning(object message, Object context = null) => Write("Warning: ", message);
        public static void LogError(object message, Object context = null) => Write("Error: ", message);
        public static void LogException(Exception e) => Write("Exception: ", e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());

        /// <summary>Pauses the editor; does nothing in a player build.</summary>
        public static void Break() { }
    }

    public static class Application
    {
        /// <summary>The environment variable naming the folder that saves go to.</summary>
        public const string DataPathVariable = "DASHPROJECT_DATA";

        public static bool isPlaying = true;

        public static event Action quitting;

        /// <summary>
        /// The folder comes from the environment variable, else from the local application data
        /// folder, and is created on each read; Unity builds this path from the company and product
        /// names instead.
        /// </summary>
        public static string persistentDataPath
        {
            get {
                var path = Environment.GetEnvironmentVariable(DataPathVariable);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DashProject");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only the quitting event is raised and the process keeps running, whereas Unity's Quit
        /// closes the player.
        /// </summary>
        public static void Quit() => quitting?.Invoke();

        /// <summary>
        /// The URL is only logged, not opened.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Open URL: " + url);
    }

    public enum KeyCode
    {
        None, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Mouse0
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        private static readonly List<(KeyCode key, bool press)> queued = new List<(KeyCode, bool)>();

        /// <summary>Host call: the key goes down (or up) at the start of the next frame.</summary>
        public static void Press(KeyCode key) => queued.Add((key, true));
        public static void Release(KeyCode key) => queued.Add((key, false));

        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var (key, press) in queued) {
                if (press && held.Add(key)) down.Add(key);
                if (!press && held.Remove(key)) up.Add(key);
            }
            queued.Clear();
        }

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); queued.Clear();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type type) { m_Type0 = type; }
        public RequireComponent(Type type, Type type2) { m_Type0 = type; m_Type1 = type2; }
        public RequireComponent(Type type, Type type2, Type type3) { m_Type0 = type; m_Type1 = type2; m_Type2 = type3; }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public class MultilineAttribute : Attribute { }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class CreateAssetMenuAttribute : Attribute { public string menuName; }
}

/// <summary>Stand-in for the hInput package: buttons and axes by name over UnityEngine.Input.</summary>
public static class hInput
{
    private static readonly Dictionary<string, UnityEngine.KeyCode[]> buttons = new Dictionary<string, UnityEngine.KeyCode[]> {
        ["Submit"] = new[] { UnityEngine.KeyCode.Return },
        ["Cancel"] = new[] { UnityEngine.KeyCode.Escape },
        ["Jump"] = new[] { UnityEngine.KeyCode.Space },
        ["Use"] = new[] { UnityEngine.KeyCode.E },
    };

    public static bool GetButtonDown(string name) => buttons[name].Any(UnityEngine.Input.GetKeyDown);
    public static bool GetButtonUp(string name) => buttons[name].Any(UnityEngine.Input.GetKeyUp);

    public static float GetAxis(string name)
    {
        bool horizontal = name == "Horizontal";
        float value = 0f;
        if (UnityEngine.Input.GetKey(horizontal ? UnityEngine.KeyCode.D : UnityEngine.KeyCode.W)
            || UnityEngine.Input.GetKey(horizontal ? UnityEngine.KeyCode.RightArrow : UnityEngine.KeyCode.UpArrow)) value += 1f;
        if (UnityEngine.Input.GetKey(horizontal ? UnityEngine.KeyCode.A : UnityEngine.KeyCode.S)
            || UnityEngine.Input.GetKey(horizontal ? UnityEngine.KeyCode.LeftArrow : UnityEngine.KeyCode.DownArrow)) value -= 1f;
        return value;
    }
}
