using System;

namespace Informer.Classes
{
    public static class Helper
    {
        /// <summary>
        /// The number in s, or def when s is blank or not a number.
        /// </summary>
        public static int asInt(string s, int def = 0)
        {
            return int.TryParse(s?.Trim(), out int value) ? value : def;
        }

        /// <summary>
        /// True for "True", "1", "yes" and "on" in any case; false for anything else.
        /// </summary>
        public static bool asBool(string s)
        {
            switch (s?.Trim().ToLowerInvariant())
            {
                case "true":
                case "1":
                case "yes":
                case "on":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The client's value, else the global one.
        /// </summary>
        public static bool GetConfigBool(IniFile client, string key, string section, IniFile global)
        {
            var value = client?.Get(key, section);
            if (string.IsNullOrWhiteSpace(value))
                value = global?.Get(key, section);
            return asBool(value);
        }

        /// <summary>
        /// Reads a key written as "Section.Name", split at its last '.'; a key without a '.' lives
        /// in the "Online" section. Gives "" when absent.
        /// </summary>
        public static string GetConfigEx(IniFile config, string key)
        {
            int dot = key.LastIndexOf('.');
            return dot < 0 ? config.Get(key, "Online") : config.Get(key.Substring(dot + 1), key.Substring(0, dot));
        }

        /// <summary>
        /// For radio buttons: "" when the key is absent, else "True" when the stored value is the
        /// given one (in any case) and "False" when it is another.
        /// </summary>
        public static string GetConfigEx(IniFile config, string key, string value)
        {
            var stored = GetConfigEx(config, key);
            if (string.IsNullOrEmpty(stored))
                return "";
            return string.Equals(stored, value, StringComparison.OrdinalIgnoreCase) ? "True" : "False";
        }
    }
}
