// Stand-in for the anti-cheat prefs (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs), not its code:
// plain key and value pairs that Save writes to a file in Application.persistentDataPath, and that
// the next start reads back. Nothing is obscured.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

        /// <summary>The saved values, read from the file at the first use after a start.</summary>
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath) return values;
                loadedFrom = FilePath;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
                    }
                return values;
            }
        }

        /// <summary>Stand-in: forgets what is not saved, as a new start of the game does.</summary>
        public static void Restart() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }
    }
}
