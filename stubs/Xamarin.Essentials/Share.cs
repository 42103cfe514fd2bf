// Stand-in of Xamarin.Essentials written for this app's headless host.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string Uri { get; set; }

        public string Subject { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            // Only logs the request, where Xamarin.Essentials opens the platform share sheet.
            DeviceStandIn.Record($"Paylaş: {request.Title} | {request.Text} | {request.Uri}", true);
            return Task.CompletedTask;
        }
    }
}
