using Acr.UserDialogs;
using FFImageLoading.Forms;
using MonkeyCache.FileStore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.FacebookClient;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using DalriRa.Models;
using DalriRa.Models.DataStore.RestDataStore;
using DalriRa.Resx;

namespace DalriRa.Views
{
    public partial class MainPage : BasePage
    {
    }
}
