// Stand-in of Xamarin.Forms.GoogleMaps, written for this app's headless host.
// A pin icon: a bundled image by name, a view drawn into a bitmap, or the default marker in a colour.
using System;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class BitmapDescriptor
    {
        internal BitmapDescriptor()
        {
        }

        public string BundleName { get; internal set; }

        public Func<View> ViewCreator { get; internal set; }

        public Color Color { get; internal set; } = Color.Default;
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor DefaultMarker(Color color) => new BitmapDescriptor { Color = color };

        public static BitmapDescriptor FromBundle(string bundleName) => new BitmapDescriptor { BundleName = bundleName };

        public static BitmapDescriptor FromView(View view) => new BitmapDescriptor { ViewCreator = () => view };

        public static BitmapDescriptor FromView(Func<View> viewCreator) => new BitmapDescriptor { ViewCreator = viewCreator };
    }
}
