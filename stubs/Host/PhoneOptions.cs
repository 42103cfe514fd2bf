// Stand-in of the phone (the console host that runs the app headless): how the phone is started.
using System.IO;

namespace DalriRa.Host
{
    public sealed class PhoneOptions
    {
        /// <summary>The app's data folder (preferences, cache, notification store, analytics log). Null: a new temporary folder, removed at the end.</summary>
        public string DataDirectory { get; set; }

        /// <summary>The shop's API address. Null: the server stand-in is started in-process on a free port.</summary>
        public string ApiUrl { get; set; }

        /// <summary>The device's location fix. Null: location permission is denied and there is no fix.</summary>
        public (double Latitude, double Longitude)? Location { get; set; }

        /// <summary>Starts the app as if launched from a tapped notification with this additional-data pair.</summary>
        public (string Key, string Value)? OpenNotification { get; set; }

        /// <summary>Where toasts and what the device opens (share, dial, browser) are printed. Null: nowhere.</summary>
        public TextWriter Output { get; set; }
    }
}
