// Stand-in of Xamarin.Forms.GoogleMaps, written for this app's headless host.
using System;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class CameraMovingEventArgs : EventArgs
    {
        internal CameraMovingEventArgs(CameraPosition position) => Position = position;

        public CameraPosition Position { get; }
    }

    public sealed class PinClickedEventArgs : EventArgs
    {
        internal PinClickedEventArgs(Pin pin) => Pin = pin;

        public Pin Pin { get; }

        public bool Handled { get; set; }
    }

    public sealed class InfoWindowClickedEventArgs : EventArgs
    {
        internal InfoWindowClickedEventArgs(Pin pin) => Pin = pin;

        public Pin Pin { get; }
    }

    public sealed class MapClickedEventArgs : EventArgs
    {
        internal MapClickedEventArgs(Position point) => Point = point;

        public Position Point { get; }
    }
}
