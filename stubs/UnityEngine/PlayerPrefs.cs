using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
    /// <summary>
    /// Saved values, kept in the file that the host gives to Player.Start: one value a line,
    /// kind, key and value separated by tabs and escaped.
    /// </summary>
    public static class PlayerPrefs {
        static string path;
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal static void Open(string file) {
            path = file;
            values.Clear();
            if (!File.Exists(file)) { return; }
            foreach (string line in File.ReadAllLines(file)) {
                string[] parts = line.Split('\t');
                int number;
                if (parts.Length != 3) { continue; }
                string key = Uri.UnescapeDataString(parts[1]);
                string value = Uri.UnescapeDataString(parts[2]);
                if (parts[0] == "s") {
                    values[key] = value;
                } else if (int.TryParse(value, out number)) {
                    values[key] = number;
                }
            }
        }

        public static int GetInt(string key, int defaultValue) {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }
        public static string GetString(string key, string defaultValue) {
            object value;
            return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }
        /// <summary>
        /// Values stay in memory until Save, and Player.Start reopens the file, dropping unsaved
        /// values; Unity also writes preferences on quit.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }

        public static void Save() {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in values) {
                sb.Append(pair.Value is int ? "i" : "s").Append('\t').Append(Uri.EscapeDataString(pair.Key)).Append('\t');
                sb.Append(Uri.EscapeDataString(pair.Value.ToString())).Append('\n');
            }
            File.WriteAllText(path, sb.ToString());
        }
    }
}
