// Stand-in of Xamarin.Essentials written for this app's headless host.
// What the phone host sets: the data folder, the location fix, the network; and what the
// device "opened" (share, dial, browse), printed and kept for tests.
using System;
using System.Collections.Generic;
using System.IO;

namespace Xamarin.Essentials
{
    public static class DeviceStandIn
    {
        static readonly object Gate = new object();
        static string dataDirectory;

        /// <summary>The app's data folder (FileSystem.AppDataDirectory, Preferences). Default: a new temporary folder.</summary>
        public static string DataDirectory
        {
            get
            {
                lock (Gate)
                {
                    if (dataDirectory == null)
                        dataDirectory = Path.Combine(Path.GetTempPath(), "DalriRa-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(dataDirectory);
                    return dataDirectory;
                }
            }
            set { lock (Gate) dataDirectory = value; }
        }

        /// <summary>The device's location fix. Null: location permission denied and no fix.</summary>
        public static Location LocationFix { get; set; }

        /// <summary>What Connectivity.NetworkAccess reports.</summary>
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;

        /// <summary>Receives each line of what the phone would open ("Paylaş: ...", "Ara: ...", "Tarayıcı: ...").</summary>
        public static Action<string> Opened { get; set; } = Console.WriteLine;

        /// <summary>Every share, dial, browse and clipboard line so far (lock it while reading).</summary>
        public static List<string> Log { get; } = new List<string>();

        /// <summary>Back to a fresh device: new temporary data folder, no fix, internet, empty log and clipboard.</summary>
        public static void Reset()
        {
            DataDirectory = null;
            LocationFix = null;
            NetworkAccess = NetworkAccess.Internet;
            Opened = Console.WriteLine;
            lock (Log) Log.Clear();
            Clipboard.Text = null;
        }

        internal static void Record(string line, bool show)
        {
            lock (Log) Log.Add(line);
            if (show)
                Opened?.Invoke(line);
        }
    }
}
