// Stands in for the Unity engine: PlayerPrefs, kept in the file PlayerPrefs.txt under
// Application.persistentDataPath (one "type<TAB>key<TAB>value" line per key, escaped), written on
// every change so nothing is lost when the process ends.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<char, string>> s_Values;
        static string s_File;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, KeyValuePair<char, string>> Values
        {
            get
            {
                if (s_Values != null && s_File == FilePath) return s_Values;
                s_File = FilePath;
                s_Values = new Dictionary<string, KeyValuePair<char, string>>();
                if (File.Exists(s_File))
                    foreach (var line in File.ReadAllLines(s_File))
                    {
                        var p = line.Split('\t');
                        if (p.Length == 3 && p[0].Length == 1) s_Values[Unescape(p[1])] = new KeyValuePair<char, string>(p[0][0], Unescape(p[2]));
                    }
                return s_Values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }

        static string Get(string key, char type)
        {
            return Values.TryGetValue(key, out var v) && v.Key == type ? v.Value : null;
        }
        static void Set(string key, char type, string value)
        {
            Values[key] = new KeyValuePair<char, string>(type, value);
            Save();
        }

        public static int GetInt(string key, int defaultValue) { var v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key, float defaultValue) { var v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        /// <summary>
        /// Every setter already calls Save, so an explicit call only rewrites the same file;
        /// Unity's Save is what writes pending changes to disk.
        /// </summary>
        public static void Save()
        {
            var b = new StringBuilder();
            foreach (var kv in Values) b.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
            Directory.CreateDirectory(Path.GetDirectoryName(s_File));
            File.WriteAllText(s_File, b.ToString());
        }

        internal static void Reset() { s_Values = null; }
    }
}
