// Part of the stand-in for the Unity engine: Debug, Time, Application, PlayerPrefs, SystemInfo, Screen, Input,
// enums, attributes, SceneManager and the (only imported) Profiling namespace.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + (message ?? "Null"));
        public static void LogError(object message) => Console.WriteLine("Error: " + (message ?? "Null"));
    }

    /// <summary>The virtual clock: each frame advances it by EngineHost.FrameStep scaled by timeScale.</summary>
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => EngineHost.FrameStep * timeScale;
        public static float time => Engine.time;
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        public static void Quit() => EngineHost.QuitHandler?.Invoke();
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "0f1e2d3c4b5a69788796a5b4c3d2e1f0";
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>No input device: axes read 0, no key is down, no touch.</summary>
    public static class Input
    {
        public static int touchCount => 0;
        public static float GetAxis(string axisName) => 0f;
        public static bool GetKeyDown(KeyCode key) => false;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { D = 100, J = 106, K = 107, W = 119 }
    public enum RuntimePlatform { WindowsEditor = 7, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class SerializeField : Attribute { }

    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame: the scene's roots are destroyed, then EngineHost.Scenes[sceneName] builds the new one.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}

namespace UnityEngine.Profiling
{
    // Only imported by the game; this keeps the namespace present.
    internal static class ProfilingNamespace { }
}
