// Stand-in for the Unity engine: Input fed by the host (KeyCode, Touch) and PlayerPrefs kept in a plain text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        internal static Dictionary<string, float> axes = new();
        internal static HashSet<KeyCode> keys = new(), next = new();
        static bool mouse;
        internal static bool nextMouse;
        public static Vector3 mousePosition { get; internal set; }
        public static Touch[] touches { get; internal set; } = new Touch[0];
        /// <summary>
        /// Unknown axis names give 0 here; Unity throws an ArgumentException for an axis not set up
        /// in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Only button 0 can report a press in this stub; Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouse;

        // Presses made by the host hold for the whole next frame.
        internal static void Next() { (keys, next) = (next, keys); mouse = nextMouse; nextMouse = false; }
        internal static void End() { keys.Clear(); mouse = false; }
        internal static void Clear() { End(); next.Clear(); axes.Clear(); nextMouse = false; mousePosition = default; touches = new Touch[0]; }
    }

    // File format: one entry per line, "<i|f|s> <key> <value>" with key and value URI-escaped.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> d = new();
        internal static string path;
        static CultureInfo CI => CultureInfo.InvariantCulture;

        internal static void Open(string file)
        {
            path = file;
            d.Clear();
            if (file == null || !File.Exists(file)) return;
            foreach (var f in File.ReadAllLines(file).Select(l => l.Split(' ')).Where(f => f.Length == 3))
            {
                var v = Uri.UnescapeDataString(f[2]);
                d[Uri.UnescapeDataString(f[1])] = f[0] == "i" ? int.Parse(v, CI) : f[0] == "f" ? float.Parse(v, CI) : v;
            }
        }
        public static void Save()
        {
            if (path != null) File.WriteAllLines(path, d.Select(e => (e.Value is int ? "i " : e.Value is float ? "f " : "s ")
                + Uri.EscapeDataString(e.Key) + " " + Uri.EscapeDataString(Convert.ToString(e.Value, CI) ?? "")));
        }
        /// <summary>
        /// Every set rewrites the whole file at once; Unity keeps changes in memory until Save or
        /// quitting.
        /// </summary>
        static void Put(string key, object value) { d[key] = value; Save(); }
        public static void SetInt(string key, int value) => Put(key, value);
        public static void SetFloat(string key, float value) => Put(key, value);
        public static void SetString(string key, string value) => Put(key, value);
        public static int GetInt(string key, int defaultValue = 0) => d.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => d.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => d.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => d.ContainsKey(key);
        public static void DeleteAll() { d.Clear(); Save(); }
    }
}
