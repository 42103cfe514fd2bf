using FFImageLoading;

using MonkeyCache;

using Newtonsoft.Json;

using Prism.Navigation;

using Flurl;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriRa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : BasePage
    {
    }
}
