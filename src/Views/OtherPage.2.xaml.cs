using System.Collections.Generic;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalriRa.Services.Firebase;

namespace DalriRa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherPage : BasePage
    {
        IFirebaseAnalytics eventTracker;

        public OtherPage()
        {
            InitializeComponent();
            // Null when no platform registers IFirebaseAnalytics.
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var platform = DeviceInfo.Platform;
            // Fires each time the page appears, such as on switching back to this tab, tagged with
            // the platform name.
            eventTracker.SendEvent("OtherPage", new Dictionary<string, string>()
            {
                { "platform", platform.ToString() },
            });
        }
    }
}
