// Stand-in of Xamarin.Essentials written for this app's headless host.
namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        /// <summary>Shows the dialer with the number; an empty number opens nothing.</summary>
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                return;
            DeviceStandIn.Record($"Ara: {number}", true);
        }
    }
}
