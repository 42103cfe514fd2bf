// Stand-in of Xamarin.Essentials written for this app's headless host.
// Kept as preferences.json in the data folder, so a second start with the same folder keeps them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object Gate = new object();
        static string loadedFile;
        static Dictionary<string, string> values;

        public static bool ContainsKey(string key)
        {
            lock (Gate)
                return Values().ContainsKey(key);
        }

        public static void Remove(string key)
        {
            lock (Gate)
            {
                if (Values().Remove(key))
                    Save();
            }
        }

        public static void Clear()
        {
            lock (Gate)
            {
                Values().Clear();
                Save();
            }
        }

        public static string Get(string key, string defaultValue) => Read(key, defaultValue, s => (true, s));

        public static int Get(string key, int defaultValue)
            => Read(key, defaultValue, s => (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v), v));

        public static long Get(string key, long defaultValue)
            => Read(key, defaultValue, s => (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v), v));

        public static double Get(string key, double defaultValue)
            => Read(key, defaultValue, s => (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v), v));

        public static bool Get(string key, bool defaultValue)
            => Read(key, defaultValue, s => (bool.TryParse(s, out var v), v));

        /// <summary>Setting null removes the key.</summary>
        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, long value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, double value) => Write(key, value.ToString("R", CultureInfo.InvariantCulture));

        public static void Set(string key, bool value) => Write(key, value ? "True" : "False");

        static T Read<T>(string key, T defaultValue, Func<string, (bool ok, T value)> parse)
        {
            string text;
            lock (Gate)
            {
                if (!Values().TryGetValue(key, out text) || text == null)
                    return defaultValue;
            }
            var parsed = parse(text);
            return parsed.ok ? parsed.value : defaultValue;
        }

        static void Write(string key, string value)
        {
            lock (Gate)
            {
                if (value == null)
                    Values().Remove(key);
                else
                    Values()[key] = value;
                Save();
            }
        }

        // Reloads when the host points the data folder elsewhere.
        static Dictionary<string, string> Values()
        {
            var file = Path.Combine(FileSystem.AppDataDirectory, "preferences.json");
            if (file != loadedFile)
            {
                values = File.Exists(file)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
                    : new Dictionary<string, string>();
                loadedFile = file;
            }
            return values;
        }

        static void Save()
        {
            File.WriteAllText(loadedFile, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}
