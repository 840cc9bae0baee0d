// Stand-in for Unity's coroutine yields, Time, Input, Screen, Random, Debug, Application and
// PlayerPrefs (kept in a text file and read at first use).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal int yieldFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        private static float scale = 1f;

        public static float deltaTime => Engine.inFixedStep ? fixedDeltaTime : Engine.deltaTime;
        public static float unscaledDeltaTime => Engine.unscaledDeltaTime;
        /// <summary>
        /// Fixed at 0.02 and read-only here. In Unity the fixed timestep defaults to 0.02 but can
        /// be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;

        public static float timeScale
        {
            get => scale;
            set => scale = value < 0f ? 0f : value;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is always 1920 by 1080 here, whereas Unity reports the real window or display
        /// size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mousePosition;
        /// <summary>
        /// Only the left button (0) is reported here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.MouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && Engine.MouseUp;
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>An int from min up to, not including, max; min when max is not above it.</summary>
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * (float)(generator.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class Application
    {
        /// <summary>
        /// Only raises a flag that the host's loop and frame loops check; Unity's player shuts down
        /// instead.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class PlayerPrefs
    {
        private static string path = "playerprefs.txt";
        private static Dictionary<string, string> values;

        internal static void Open(string file)
        {
            path = file;
            values = null;
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                }
                return values;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            var text = new StringBuilder();
            foreach (var pair in values) text.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
            // The whole file is rewritten on every set here. Unity keeps changes in memory until
            // PlayerPrefs.Save or quit.
            File.WriteAllText(path, text.ToString());
        }

        private static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");

        private static string Unescape(string s)
        {
            var text = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char next = s[++i];
                    text.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next);
                }
                else text.Append(s[i]);
            }
            return text.ToString();
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);

        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
    }
}
