// Stand-in of FFImageLoading.Forms, written for this app's headless host.
namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None
    }
}
