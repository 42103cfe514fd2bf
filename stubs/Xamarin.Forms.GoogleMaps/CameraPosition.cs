// Stand-in of Xamarin.Forms.GoogleMaps, written for this app's headless host.
namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// Only target and zoom; the library's camera position also has bearing and tilt.
    /// </summary>
    public sealed class CameraPosition
    {
        public CameraPosition(Position target, double zoom)
        {
            Target = target;
            Zoom = zoom;
        }

        public Position Target { get; }

        public double Zoom { get; }

        public override bool Equals(object obj) => obj is CameraPosition other && other.Target.Equals(Target) && other.Zoom == Zoom;

        public override int GetHashCode() => Target.GetHashCode() ^ Zoom.GetHashCode();
    }
}
