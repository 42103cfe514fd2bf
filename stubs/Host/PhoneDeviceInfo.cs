// Stand-in of the phone (the console host that runs the app headless): the screen of an ordinary Android phone.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DalriRa.Host
{
    sealed class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }
}
