// Stand-in for the Unity engine (not Unity's code): PlayerPrefs, kept in "PlayerPrefs.txt" under
// Application.persistentDataPath (one line a key: key, type, value, tab-separated), written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// DeleteAll and HasKey are not offered in this stub, unlike Unity's PlayerPrefs, which has
    /// both.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<string, string>> s_Values;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        /// <summary>Forgets what is in memory; the file is read again on next use.</summary>
        internal static void Reload() { s_Values = null; }

        static Dictionary<string, KeyValuePair<string, string>> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, KeyValuePair<string, string>>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length == 3) s_Values[Unescape(parts[0])] = new KeyValuePair<string, string>(parts[1], Unescape(parts[2]));
                    }
                return s_Values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values) sb.Append(Escape(kv.Key)).Append('\t').Append(kv.Value.Key).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Each change is written to the file at once in this stub, unlike Unity, which writes its
        /// preferences to disk on Save or when the application quits.
        /// </summary>
        static void Set(string key, string type, string value) { Values[key] = new KeyValuePair<string, string>(type, value); Write(); }

        static bool TryGet(string key, string type, out string value)
        {
            value = null;
            if (!Values.TryGetValue(key, out var v) || v.Key != type) return false;
            value = v.Value;
            return true;
        }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(Inv)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", Inv)); }
        public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return TryGet(key, "int", out string v) ? int.Parse(v, Inv) : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return TryGet(key, "float", out string v) ? float.Parse(v, Inv) : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return TryGet(key, "string", out string v) ? v : defaultValue; }

        public static void DeleteKey(string key) { if (Values.Remove(key)) Write(); }
        public static void Save() { Write(); }
    }
}
