using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Informer.Classes
{
    /// <summary>
    /// A settings file of "[Section]" headers followed by "key=value" lines. Sections and keys
    /// are matched without regard to case. Every Set writes the whole file at once, so values
    /// such as window positions survive a restart.
    /// </summary>
    public class IniFile
    {
        private readonly string path;
        private readonly Dictionary<string, Dictionary<string, string>> sections
            = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public IniFile(string path)
        {
            this.path = path;
            if (!File.Exists(path))
                return;

            Dictionary<string, string> section = null;
            foreach (var rawLine in File.ReadAllLines(path))
            {
                var line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = GetSection(line.Substring(1, line.Length - 2).Trim());
                    continue;
                }
                // Lines before the first section, comments and lines without '=' carry no value.
                int eq = line.IndexOf('=');
                if (section != null && eq > 0 && !line.StartsWith(";"))
                    section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }

        /// <summary>
        /// The stored value, or "" when the section or the key is absent.
        /// </summary>
        public string Get(string key, string section)
        {
            return sections.TryGetValue(section, out var values) && values.TryGetValue(key, out var value) ? value : "";
        }

        public void Set(string key, string value, string section)
        {
            GetSection(section)[key] = value;
            var text = new StringBuilder();
            foreach (var s in sections)
            {
                text.Append('[').Append(s.Key).AppendLine("]");
                foreach (var v in s.Value)
                    text.Append(v.Key).Append('=').AppendLine(v.Value);
            }
            File.WriteAllText(path, text.ToString());
        }

        /// <summary>
        /// This file's value, else the fallback's, as a number; 0 when neither holds one.
        /// </summary>
        public int GetConfigInt(string key, string section, IniFile fallback)
        {
            var value = Get(key, section);
            if (string.IsNullOrWhiteSpace(value) && fallback != null)
                value = fallback.Get(key, section);
            return Helper.asInt(value);
        }

        private Dictionary<string, string> GetSection(string name)
        {
            if (!sections.TryGetValue(name, out var values))
            {
                values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                sections.Add(name, values);
            }
            return values;
        }
    }
}
