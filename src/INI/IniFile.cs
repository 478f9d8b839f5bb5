using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace INI
{
    /// <summary>
    /// Reads and writes "key=value" lines under "[section]" headers of one settings file.
    /// </summary>
    public class IniFile
    {
        public string path;

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// Creates the file and the section when they are missing, and replaces the key's value
        /// when the key is already there.
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            List<string> lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
            int start = lines.FindIndex(l => IsSection(l, Section));
            if (start < 0)
            {
                lines.Add("[" + Section + "]");
                start = lines.Count - 1;
            }
            int end = lines.FindIndex(start + 1, l => l.Trim().StartsWith("["));
            if (end < 0) end = lines.Count;
            int keyLine = lines.FindIndex(start + 1, end - start - 1, l => IsKey(l, Key));
            if (keyLine < 0) lines.Insert(end, Key + "=" + Value);
            else lines[keyLine] = Key + "=" + Value;
            File.WriteAllLines(path, lines);
        }

        /// <summary>
        /// Gives "" when the file, the section or the key is missing.
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            if (!File.Exists(path)) return "";
            bool inSection = false;
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim().StartsWith("[")) inSection = IsSection(line, Section);
                else if (inSection && IsKey(line, Key)) return line.Substring(line.IndexOf('=') + 1).Trim();
            }
            return "";
        }

        private static bool IsSection(string line, string Section)
        {
            return string.Equals(line.Trim(), "[" + Section + "]", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsKey(string line, string Key)
        {
            int eq = line.IndexOf('=');
            return eq > 0 && string.Equals(line.Substring(0, eq).Trim(), Key, StringComparison.OrdinalIgnoreCase);
        }
    }
}
