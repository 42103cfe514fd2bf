/*
 * Sends an analytics event named after this page each time it appears, tagged with the device
 * platform, through a tracker looked up once when the page is created.
 */
using DalriRa.Services.Firebase;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;

namespace DalriRa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherPage : BasePage
    {
        IFirebaseAnalytics eventTracker;
        public OtherPage()
        {
            InitializeComponent();
            this.eventTracker = DependencyService.Get<IFirebaseAnalytics>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var platform = DeviceInfo.Platform;
            var eventInfo = new Dictionary<string, string>()
            {
                { "platform", platform.ToString() },
            };
            // This runs on every appearance, so navigating back to the page logs another event.
            eventTracker.SendEvent("OtherPage", eventInfo);
        }
    }
}
