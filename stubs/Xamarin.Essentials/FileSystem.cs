// Stand-in of Xamarin.Essentials written for this app's headless host.
namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory => DeviceStandIn.DataDirectory;
    }
}
