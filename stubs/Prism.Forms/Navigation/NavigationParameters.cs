// Stand-in of Prism.Forms, written for this app's headless host: navigation parameters and the navigation mode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Prism.Navigation
{
    public enum NavigationMode
    {
        Back,
        New
    }

    /// <summary>
    /// This interface lacks the Keys property and GetValues&lt;T&gt;, which Prism.Forms' parameters
    /// interface also declares.
    /// </summary>
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        int Count { get; }

        object this[string key] { get; }

        void Add(string key, object value);

        bool ContainsKey(string key);

        T GetValue<T>(string key);

        bool TryGetValue<T>(string key, out T value);
    }

    public class NavigationParameters : INavigationParameters
    {
        readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// Prism.Forms also has a public constructor that takes a query string; in this stub, query
        /// parsing is reachable only through the internal AddQuery.
        /// </summary>
        public NavigationParameters()
        {
        }

        internal NavigationParameters(IEnumerable<KeyValuePair<string, object>> entries, NavigationMode mode)
        {
            if (entries != null)
                _entries.AddRange(entries);
            Mode = mode;
        }

        // Set by the navigation service; a set of parameters it has not passed on reads as New.
        internal NavigationMode Mode { get; set; } = NavigationMode.New;

        public int Count => _entries.Count;

        public object this[string key] => _entries.FirstOrDefault(e => e.Key == key).Value;

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => _entries.Any(e => e.Key == key);

        public T GetValue<T>(string key) => TryGetValue<T>(key, out var value) ? value : default;

        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var entry in _entries)
            {
                if (entry.Key != key)
                    continue;
                value = Convert<T>(entry.Value);
                return true;
            }
            value = default;
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        // "a=1&b=x%20y": values are added as strings.
        internal void AddQuery(string query)
        {
            foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var at = pair.IndexOf('=');
                var key = Uri.UnescapeDataString(at < 0 ? pair : pair.Substring(0, at));
                var value = at < 0 ? "" : Uri.UnescapeDataString(pair.Substring(at + 1).Replace('+', ' '));
                Add(key, value);
            }
        }

        static T Convert<T>(object value)
        {
            if (value is T typed)
                return typed;
            if (value == null)
                return default;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            var converter = TypeDescriptor.GetConverter(type);
            if (converter.CanConvertFrom(value.GetType()))
                return (T)converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            return (T)System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }

    public static class NavigationParametersExtensions
    {
        /// <summary>
        /// Here a set that navigation never passed on reads as New. Prism.Forms throws when no
        /// navigation mode was stored.
        /// </summary>
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters)
        {
            if (parameters is NavigationParameters known)
                return known.Mode;
            throw new ArgumentException("These parameters did not come from navigation.", nameof(parameters));
        }
    }
}
