// Stand-in of FFImageLoading.Forms, written for this app's headless host.
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        string Key { get; }
    }
}
