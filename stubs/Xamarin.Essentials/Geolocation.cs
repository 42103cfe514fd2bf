// Stand-in of Xamarin.Essentials written for this app's headless host.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class Location
    {
        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public enum GeolocationAccuracy
    {
        Default,
        Lowest,
        Low,
        Medium,
        High,
        Best
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }

        public TimeSpan Timeout { get; set; }
    }

    /// <summary>Answers with the host's fix; without one, fails as a phone without location permission does.</summary>
    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync() => Fix();

        /// <summary>
        /// Accuracy and timeout are ignored and the fix returns at once, unlike Xamarin.Essentials,
        /// which queries the device with them.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            if (cancelToken.IsCancellationRequested)
                return Task.FromCanceled<Location>(cancelToken);
            return Fix();
        }

        static Task<Location> Fix()
        {
            var fix = DeviceStandIn.LocationFix;
            if (fix == null)
                return Task.FromException<Location>(new PermissionException("LocationWhenInUse permission was not granted."));
            return Task.FromResult(new Location(fix.Latitude, fix.Longitude));
        }
    }
}
