// Stand-in for the Unity engine: Time, Debug, Application, Screen, SleepTimeout, SystemInfo, PlayerPrefs, Random.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float s_DeltaTime, s_UnscaledDeltaTime;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime => Engine.inFixed ? fixedDeltaTime : s_DeltaTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => Engine.frameCount;
        internal static void Advance(float dt)
        {
            s_UnscaledDeltaTime = dt; s_DeltaTime = dt * timeScale;
            time += s_DeltaTime; unscaledTime += dt;
        }
        internal static void Reset() { time = unscaledTime = s_DeltaTime = s_UnscaledDeltaTime = 0; fixedDeltaTime = 0.02f; timeScale = 1f; }
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.log?.Invoke(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => EngineHost.log?.Invoke("Warning: " + message);
        public static void LogError(object message) => EngineHost.log?.Invoke("Error: " + message);
        public static void LogException(Exception e) => EngineHost.log?.Invoke("Exception: " + e);
    }

    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        static string s_Persistent = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
        static string s_Cache = Path.Combine(Path.GetTempPath(), "unity-standin", "cache");
        public static string persistentDataPath { get { Directory.CreateDirectory(s_Persistent); return s_Persistent; } set { s_Persistent = value; PlayerPrefs.Unload(); } }
        public static string temporaryCachePath { get { Directory.CreateDirectory(s_Cache); return s_Cache; } set => s_Cache = value; }
        public static string version { get; set; } = "1.0";
        public static string identifier { get; } = "com.example.organ";
        public static RuntimePlatform platform { get; } = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = 60;
        /// <summary>
        /// Only logs here; Unity hands the URL to the system to open.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.log?.Invoke("OpenURL: " + url);
        /// <summary>
        /// Only sets a flag for the host; Unity shuts the player down.
        /// </summary>
        public static void Quit() { EngineHost.log?.Invoke("Application.Quit"); EngineHost.quitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed size here; Unity reports the real window or display size.
        /// </summary>
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; } = "standin-device-0001";
    }

    // Kept as "key<TAB>type<TAB>value" lines in persistentDataPath/PlayerPrefs.txt, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        internal static void Unload() => s_Values = null;
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('\t');
                        if (p.Length < 3) continue;
                        string v = Uri.UnescapeDataString(p[2]);
                        s_Values[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? int.Parse(v) : p[1] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
                    }
                return s_Values;
            }
        }
        /// <summary>
        /// Writes the file on every Set here; Unity keeps changes in memory until Save or quit.
        /// </summary>
        static void Set(string key, object v) { Values[key] = v; Save(); }
        public static void Save()
        {
            if (s_Values == null) return;
            var lines = new List<string>();
            foreach (var kv in s_Values)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + t + "\t" + Uri.EscapeDataString(v));
            }
            File.WriteAllLines(FilePath, lines);
        }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
    }

    // Xorshift128 generator, seeded like the engine's InitState; the same seed gives the same numbers.
    public static class Random
    {
        [Serializable]
        public struct State { internal uint s0, s1, s2, s3; }
        static State s_State = Seed(Environment.TickCount);

        static State Seed(int seed)
        {
            var s = new State { s0 = (uint)seed };
            s.s1 = s.s0 * 1812433253u + 1u;
            s.s2 = s.s1 * 1812433253u + 1u;
            s.s3 = s.s2 * 1812433253u + 1u;
            return s;
        }
        public static void InitState(int seed) => s_State = Seed(seed);
        public static State state { get => s_State; set => s_State = value; }
        static uint Next()
        {
            uint t = s_State.s0 ^ (s_State.s0 << 11);
            s_State.s0 = s_State.s1; s_State.s1 = s_State.s2; s_State.s2 = s_State.s3;
            s_State.s3 = s_State.s3 ^ (s_State.s3 >> 19) ^ t ^ (t >> 8);
            return s_State.s3;
        }
        public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max < min) return min - (int)(Next() % (uint)(min - max));
            return min + (int)(Next() % (uint)(max - min));
        }
    }
}
