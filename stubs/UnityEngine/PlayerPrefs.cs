// Stand-in for UnityEngine.PlayerPrefs: int settings kept in memory, read from and saved to persistentDataPath/playerprefs.txt (key=value lines).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "playerprefs.txt";
        private static Dictionary<string, int> s_values;

        private static string FilePath =>
            string.IsNullOrEmpty(Application.persistentDataPath) ? null : Path.Combine(Application.persistentDataPath, FileName);

        private static Dictionary<string, int> Values
        {
            get
            {
                if (s_values == null)
                    Reload();
                return s_values;
            }
        }

        internal static void Reload()
        {
            var values = new Dictionary<string, int>();
            string path = FilePath;
            if (path != null && File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int eq = line.LastIndexOf('=');
                    if (eq <= 0)
                        continue;
                    if (int.TryParse(line.Substring(eq + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
                        values[line.Substring(0, eq)] = v;
                }
            }
            s_values = values;
        }

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out int v) ? v : defaultValue;

        /// <summary>
        /// Changes stay in memory until Save runs, whereas Unity also writes preferences to disk
        /// when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; }

        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void Save()
        {
            string path = FilePath;
            if (path == null)
                return;
            var sb = new StringBuilder();
            foreach (var pair in Values)
                sb.Append(pair.Key).Append('=').Append(pair.Value.ToString(CultureInfo.InvariantCulture)).Append('\n');
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(path, sb.ToString());
        }
    }
}
