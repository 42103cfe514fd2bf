// Stand-in of Xamarin.Essentials written for this app's headless host.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Clipboard
    {
        /// <summary>
        /// Held in memory only, not the system clipboard.
        /// </summary>
        internal static string Text;

        public static bool HasText => !string.IsNullOrEmpty(Text);

        public static Task SetTextAsync(string text)
        {
            Text = text;
            DeviceStandIn.Record($"Pano: {text}", false);
            return Task.CompletedTask;
        }

        public static Task<string> GetTextAsync() => Task.FromResult(Text);
    }
}
