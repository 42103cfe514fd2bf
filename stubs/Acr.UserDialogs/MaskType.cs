// Stand-in of Acr.UserDialogs written for this app's headless host.
namespace Acr.UserDialogs
{
    public enum MaskType
    {
        None,
        Clear,
        Black,
        Gradient
    }
}
