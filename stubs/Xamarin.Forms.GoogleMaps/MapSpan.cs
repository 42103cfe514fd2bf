// Stand-in of Xamarin.Forms.GoogleMaps, written for this app's headless host.
using System;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class MapSpan
    {
        MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
        }

        public Position Center { get; }

        public Distance Radius { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, radius);

        // The camera zoom at which a phone-wide (360 dp) map shows the span's diameter: the world is
        // 256 * 2^zoom dp wide at the equator, shrinking with the cosine of the latitude.
        internal double Zoom
        {
            get
            {
                var diameterKm = Math.Max(Radius.Kilometers * 2, 0.001);
                var visibleWorldKm = 360.0 / 256 * 40075 * Math.Cos(Center.Latitude * Math.PI / 180);
                return Math.Round(Math.Max(0, Math.Min(21, Math.Log(visibleWorldKm / diameterKm, 2))), 2);
            }
        }
    }
}
