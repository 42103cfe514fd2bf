// Stand-in of Xamarin.Essentials written for this app's headless host.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        /// <summary>An address that is not an absolute URI throws UriFormatException.</summary>
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
            => OpenAsync(new Uri(uri), launchMode);

        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            DeviceStandIn.Record($"Tarayıcı: {uri}", true);
            return Task.CompletedTask;
        }
    }
}
