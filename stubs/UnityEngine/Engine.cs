// Stand-in for the Unity engine (not Unity itself): input, time, application, screen, cursor and
// player preferences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Return, Escape, UpArrow, DownArrow, RightArrow, LeftArrow }

    /// <summary>Buttons and keys the host presses; a press or release shows in the next frame only.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly List<(string name, bool press)> queued = new List<(string, bool)>();
        static readonly List<string> taps = new List<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); queued.Clear(); taps.Clear(); axes.Clear(); }
        internal static void Queue(string name, bool press, bool tap = false)
        {
            queued.Add((name, press));
            if (tap) taps.Add(name);
        }
        internal static void SetAxis(string name, float value) => axes[name] = value;

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (var (name, press) in queued)
                if (press && held.Add(name)) down.Add(name);
                else if (!press && held.Remove(name)) up.Add(name);
            queued.Clear();
        }

        internal static void EndFrame()
        {
            foreach (string name in taps) queued.Add((name, false));
            taps.Clear();
        }

        /// <summary>
        /// An undefined button name reads as false here; Unity throws an ArgumentException for a
        /// button that is not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        /// <summary>
        /// An axis never set reads 0 here; Unity throws an ArgumentException for an axis name that
        /// is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime => World.FrameTime * timeScale;
    }

    public static class Application
    {
        /// <summary>The folder named by PERSISTENT_DATA_PATH, else one under the user's local data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DreamGoblin");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void LoadLevel(int index) => World.RequestLoad(index);
        public static void LoadLevel(string name) => World.RequestLoad(World.SceneIndex(name));
        public static void Quit() => World.quitRequested = true;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static bool fullScreen = true;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    /// <summary>Integer settings kept in a file in persistentDataPath, so they survive a restart.</summary>
    public static class PlayerPrefs
    {
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Read() => System.IO.File.Exists(File)
            ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static int GetInt(string key) => Read().TryGetValue(key, out int v) ? v : 0;
        /// <summary>
        /// Each SetInt rewrites the file at once; Unity keeps the value in memory and writes it on
        /// quit or on PlayerPrefs.Save.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            var all = Read();
            all[key] = value;
            System.IO.File.WriteAllLines(File, all.Select(p => p.Key + "=" + p.Value));
        }
    }
}
