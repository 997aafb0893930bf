// Stand-in for the Unity engine's runtime services: Time, Input, Screen, Application, Debug,
// PlayerPrefs and Resources (not Unity's code). Input and Screen have setters for the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        static double now, levelLoadedAt;

        public static float timeScale = 1.0f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; private set; }
        /// <summary>
        /// This returns deltaTime unchanged, while Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad { get { return (float)(now - levelLoadedAt); } }
        internal static double timeAsDouble { get { return now; } }

        // Every frame lasts 0.02 s of real time, scaled by timeScale.
        internal static void BeginFrame()
        {
            frameCount++;
            // Each frame is fixed at 0.02 s times timeScale, where Unity measures the real time
            // each frame took.
            deltaTime = 0.02f * timeScale;
            now += deltaTime;
        }

        internal static void LevelLoaded() { levelLoadedAt = now; }
    }

    public enum KeyCode
    {
        None, Return, Escape, Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, PageUp, PageDown,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly bool[] buttons = new bool[3], buttonsBefore = new bool[3];

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];

        /// <summary>For the host: holds or releases a key; GetKeyDown and GetKeyUp see the change in the next frame.</summary>
        public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetMouseButton(int button, bool down) { buttons[button] = down; }

        // Key names as Unity's string overloads take them: "s", "escape".
        public static KeyCode ParseKey(string keyName)
        {
            if (Enum.TryParse(keyName.Replace(" ", string.Empty), true, out KeyCode key)) return key;
            throw new ArgumentException("Input Key named: " + keyName + " is unknown");
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && heldBefore.Contains(key); }
        public static bool GetKeyUp(string name) { return GetKeyUp(ParseKey(name)); }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }

        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonUp(int button) { return !buttons[button] && buttonsBefore[button]; }

        internal static void EndFrame()
        {
            heldBefore.Clear();
            heldBefore.UnionWith(held);
            buttons.CopyTo(buttonsBefore, 0);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 96;
    }

    public enum RuntimePlatform { WindowsEditor, LinuxPlayer }

    public static class Application
    {
        /// <summary>Raised by Quit; the host exits on it.</summary>
        public static event Action quitting;

        public static string dataPath { get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets"); } }
        /// <summary>
        /// This stub always reports LinuxPlayer, whereas Unity reports the platform actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int loadedLevel { get { return SceneManager.loadedIndex; } }
        public static string loadedLevelName { get { return SceneManager.loadedName; } }

        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
        public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
        public static void Quit() { quitting?.Invoke(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// This stub keeps only ints, held in memory and lost when the process ends, while Unity's
        /// PlayerPrefs also store floats and strings and persist them to disk.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static bool HasKey(string key) { return ints.ContainsKey(key); }
        public static void DeleteAll() { ints.Clear(); }
    }

    /// <summary>Loads from Assets/Resources; the file's extension gives the type.</summary>
    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path);
            Object asset = null;
            if (File.Exists(file + ".txt")) asset = new TextAsset(File.ReadAllText(file + ".txt"));
            else if (File.Exists(file + ".png")) asset = new Texture2D();
            else if (File.Exists(file + ".mat")) asset = new Material();
            if (asset == null || !type.IsInstanceOfType(asset)) return null;
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }
}
