// Stand-in of MonkeyCache.FileStore written for this app's headless host.
// One JSON file per key under CacheDirectory, holding the expiry and the data.
using System;
using System.IO;
using MonkeyCache;
using Newtonsoft.Json;

namespace MonkeyCache.FileStore
{
    public class Barrel : IBarrel
    {
        static readonly object Gate = new object();
        static string cacheDirectory;

        // Date-like strings stay strings when read back.
        static readonly JsonSerializerSettings Json = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        Barrel()
        {
        }

        public static string ApplicationId { get; set; }

        /// <summary>Where the entries live. Default: the temporary folder + ApplicationId. The host sets it to its data folder's cache.</summary>
        public static string CacheDirectory
        {
            get => cacheDirectory ?? Path.Combine(Path.GetTempPath(), ApplicationId ?? "MonkeyCache");
            set => cacheDirectory = value;
        }

        public static IBarrel Current { get; } = new Barrel();

        /// <summary>A string is stored as it is (it is taken to be JSON already); anything else is serialized.</summary>
        public void Add<T>(string key, T data, TimeSpan expireIn)
        {
            var entry = new Entry
            {
                Key = key,
                ExpiresUtc = DateTime.UtcNow + expireIn,
                Data = data is string text ? text : JsonConvert.SerializeObject(data, Json)
            };
            lock (Gate)
            {
                Directory.CreateDirectory(CacheDirectory);
                File.WriteAllText(FileOf(key), JsonConvert.SerializeObject(entry, Json));
            }
        }

        /// <summary>default(T) when the key is missing or expired.</summary>
        public T Get<T>(string key)
        {
            var entry = Read(key);
            if (entry == null || entry.ExpiresUtc <= DateTime.UtcNow || entry.Data == null)
                return default;
            if (typeof(T) == typeof(string))
                return (T)(object)entry.Data;
            return JsonConvert.DeserializeObject<T>(entry.Data, Json);
        }

        /// <summary>True when the key is missing or its time is up.</summary>
        public bool IsExpired(string key)
        {
            var entry = Read(key);
            return entry == null || entry.ExpiresUtc <= DateTime.UtcNow;
        }

        public void Empty(params string[] keys)
        {
            lock (Gate)
            {
                foreach (var key in keys ?? new string[0])
                    File.Delete(FileOf(key));
            }
        }

        public void EmptyAll()
        {
            lock (Gate)
            {
                if (!Directory.Exists(CacheDirectory))
                    return;
                foreach (var file in Directory.GetFiles(CacheDirectory, "*.barrel"))
                    File.Delete(file);
            }
        }

        static Entry Read(string key)
        {
            lock (Gate)
            {
                var file = FileOf(key);
                return File.Exists(file) ? JsonConvert.DeserializeObject<Entry>(File.ReadAllText(file), Json) : null;
            }
        }

        static string FileOf(string key)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentException("A cache key is required.", nameof(key));
            return Path.Combine(CacheDirectory, Uri.EscapeDataString(key) + ".barrel");
        }

        class Entry
        {
            public string Key { get; set; }

            public DateTime ExpiresUtc { get; set; }

            public string Data { get; set; }
        }
    }
}
