// Stand-in of FFImageLoading.Forms, written for this app's headless host.
// The app imports this namespace (Views/MainPage.5.xaml.cs) without using a member of it; the host has no image pipeline.
namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();
    }
}
