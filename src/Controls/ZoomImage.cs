using Xamarin.Forms;

namespace DalriRa.Controls
{
    /// <summary>
    /// The preview's image; its page zooms it through Scale.
    /// </summary>
    public class ZoomImage : Image
    {
    }
}
