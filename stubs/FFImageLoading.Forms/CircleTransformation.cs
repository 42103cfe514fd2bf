// Stand-in of FFImageLoading.Forms, written for this app's headless host.
// The app imports this namespace (Views/MainPage.4.xaml.cs); the host draws no bitmaps, so the transformation changes nothing.
using FFImageLoading.Work;

namespace FFImageLoading.Forms.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public string Key => "Circle";
    }
}
