// Stand-in of Xamarin.Forms.GoogleMaps, written for this app's headless host.
namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// Only position-and-zoom updates; the library's factory offers more kinds.
    /// </summary>
    public sealed class CameraUpdate
    {
        internal CameraUpdate(CameraPosition cameraPosition)
        {
            CameraPosition = cameraPosition;
        }

        public CameraPosition CameraPosition { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewPositionZoom(Position position, double zoom) => new CameraUpdate(new CameraPosition(position, zoom));
    }
}
