// Stand-in of Xamarin.Forms.StateSquid, written for this app's headless host.
namespace Xamarin.Forms.StateSquid
{
    public enum State
    {
        None,
        Loading,
        Empty,
        Error
    }
}
