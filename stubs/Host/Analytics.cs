// Stand-in of the phone (the console host that runs the app headless): the platform's analytics service.
// Each event is one line, "name key=value key=value", appended to analytics.log in the data folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalriRa.Services.Firebase;

namespace DalriRa.Host
{
    sealed class Analytics : IFirebaseAnalytics
    {
        readonly string file;
        readonly List<string> events = new List<string>();

        public Analytics(string dataDirectory) => file = Path.Combine(dataDirectory, "analytics.log");

        public IReadOnlyList<string> Events
        {
            get { lock (events) return events.ToList(); }
        }

        public void SendEvent(string eventId, IDictionary<string, string> parameters)
        {
            var pairs = (parameters ?? new Dictionary<string, string>()).Select(p => $"{p.Key}={p.Value}");
            var line = string.Join(" ", new[] { eventId }.Concat(pairs));
            lock (events)
            {
                events.Add(line);
                File.AppendAllText(file, line + "\n");
            }
        }
    }
}
