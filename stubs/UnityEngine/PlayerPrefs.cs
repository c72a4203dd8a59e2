// Stand-in of the Unity engine (UnityEngine.PlayerPrefs): written for this project's headless build, not the engine itself.
// Values live in a dictionary, loaded lazily from and saved to
// Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"), one "kind<TAB>key<TAB>value" line each
// (kind i/f/s; key and value escaped).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static readonly object s_Lock = new object();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, object>();
                    string strPath = FilePath;
                    if (File.Exists(strPath))
                    {
                        foreach (string strLine in File.ReadAllLines(strPath, Encoding.UTF8))
                        {
                            string[] parts = strLine.Split('\t');
                            if (parts.Length != 3) continue;
                            string strKey = Unescape(parts[1]), strVal = Unescape(parts[2]);
                            if (parts[0] == "i") s_Values[strKey] = int.Parse(strVal, CultureInfo.InvariantCulture);
                            else if (parts[0] == "f") s_Values[strKey] = float.Parse(strVal, CultureInfo.InvariantCulture);
                            else s_Values[strKey] = strVal;
                        }
                    }
                }
                return s_Values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n"); }
        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        static void Set(string key, object value)
        {
            // Rewrites the whole file on every set. Unity keeps changes in memory until Save is
            // called or the application quits.
            lock (s_Lock) { Values[key] = value; Save(); }
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock) { object o; return Values.TryGetValue(key, out o) && o is int ? (int)o : defaultValue; }
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_Lock) { object o; return Values.TryGetValue(key, out o) && o is float ? (float)o : defaultValue; }
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            lock (s_Lock) { object o; return Values.TryGetValue(key, out o) && o is string ? (string)o : defaultValue; }
        }

        public static bool HasKey(string key) { lock (s_Lock) { return Values.ContainsKey(key); } }
        /// <summary>
        /// Removing a key also writes the file at once, unlike Unity, which waits for Save or quit.
        /// </summary>
        public static void DeleteKey(string key) { lock (s_Lock) { if (Values.Remove(key)) Save(); } }
        public static void DeleteAll() { lock (s_Lock) { Values.Clear(); Save(); } }

        public static void Save()
        {
            lock (s_Lock)
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, object> kv in Values)
                {
                    string strKind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string strVal = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)
                                  : kv.Value is int ? ((int)kv.Value).ToString(CultureInfo.InvariantCulture) : (string)kv.Value;
                    sb.Append(strKind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(strVal)).Append('\n');
                }
                string strPath = FilePath;
                string strDir = Path.GetDirectoryName(strPath);
                if (!string.IsNullOrEmpty(strDir)) Directory.CreateDirectory(strDir);
                File.WriteAllText(strPath, sb.ToString(), new UTF8Encoding(false));
            }
        }
    }
}
