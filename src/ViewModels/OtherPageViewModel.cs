/*
 * Backs a menu page with a fixed list of entries. Each entry either shares a link through the
 * system share sheet or opens a page in the WebPage screen. The constructor builds the list, and
 * OpenCommand passes the chosen entry to ExecuteOpenAsync, which picks the action by its Type.
 */
namespace DalriRa.ViewModels
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Prism.Commands;
    using Prism.Navigation;
    using Prism.Services;
    using Xamarin.Essentials;
    using DalriRa.Logging;
    using DalriRa.Models;
    using DalriRa.Services.Dialog;

    public class OtherPageViewModel : ViewModelBase
    {
        private List<OtherModel> _others;

        public OtherPageViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            IDeviceService deviceService,
            ILoggingService loggingService)
            : base(navigationService, dialogService, deviceService, loggingService)
        {
            this.Title = "Diğer";
            this.Others = new List<OtherModel>()
            {
                new OtherModel(){ Title = "Bize Ulaşın", Source = "https://mobileapi.app.example/htmls/bizeulasin.html", Type = "Web" },
                new OtherModel(){ Title = "Arkadaşlarını Davet Et", Source = "https://www.app.example", Type = "Share" },
                new OtherModel(){ Title = "Nasıl Çalışır?", Source = "https://mobileapi.app.example/htmls/nasilcalisir.html", Type = "Web" },
                new OtherModel(){ Title = "Hakkımızda", Source = "https://mobileapi.app.example/htmls/hakkimizda.html", Type = "Web" },
                new OtherModel(){ Title = "Sık Sorulan Sorular", Source = "https://mobileapi.app.example/htmls/sss.html", Type = "Web" },
                new OtherModel(){ Title = "Gizlilik Sözleşmesi", Source = "https://mobileapi.app.example/htmls/gizlilik.html", Type = "Web" },
                new OtherModel(){ Title = "Kullanım Şartları", Source = "https://mobileapi.app.example/htmls/kullanim.html", Type = "Web" },
                new OtherModel(){ Title = "İşletmeler", Source = "https://mobileapi.app.example/htmls/isletmeler.html", Type = "Web" }
            };
        }

        public DelegateCommand<OtherModel> OpenCommand => new DelegateCommand<OtherModel>(async (arg) => await this.ExecuteOpenAsync(arg));

        /// <summary>
        /// object.Equals compares list references, so only assigning a different list raises
        /// PropertyChanged.
        /// </summary>
        public List<OtherModel> Others
        {
            get => _others;
            set
            {
                if (object.Equals(this.Others, value))
                {
                    return;
                }

                this.SetProperty(ref _others, value);
            }
        }

        /// <summary>
        /// Type is compared case-sensitively. "Share" hands Source as the Uri and Title to
        /// Xamarin.Essentials Share, "Web" navigates to WebPage with title and source parameters,
        /// and any other value does nothing. The entry is read without a null check, so the command
        /// expects a non-null item.
        /// </summary>
        private async Task ExecuteOpenAsync(OtherModel arg)
        {
            if (arg.Type == "Share")
            {
                await Share.RequestAsync(new ShareTextRequest()
                {
                    Uri = arg.Source,
                    Title = arg.Title,
                });
            }
            else if (arg.Type == "Web")
            {
                await this.NavigationService.NavigateAsync(Screens.WebPage, ("title", arg.Title), ("source", arg.Source));
            }
        }
    }
}
