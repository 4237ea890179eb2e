// Stand-in for Unity's PlayerPrefs, Application, Screen, Debug and HeaderAttribute: the device
// build on this machine, with the prefs in one plain text file in the persistent folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        // One "key=value" line a key, read at first use; of two lines of one key the later counts.
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                foreach (var line in File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0])
                {
                    int at = line.IndexOf('=');
                    if (at >= 0) values[line[..at]] = line[(at + 1)..];
                }
                return values;
            }
        }

        // A missing key reads 0 (or the default).
        public static int GetInt(string key) => Values.TryGetValue(key, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : 0;
        public static float GetFloat(string key) => Values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0;
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);

        // Written at each Set.
        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }

        internal static void Reload() => values = null;
    }

    public static class Application
    {
        /// <summary>The folder that PERSISTENT_DATA_PATH names, else "persistent" in the current directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                path = string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), "persistent") : path;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // The stand-in plays the device build.
        public static bool isEditor => false;

        // The device would open the URL.
        public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);
    }

    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
