using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using DalriRa.Services.Firebase;

namespace DalriRa.Views
{
    [Xamarin.Forms.Xaml.XamlFilePath("Views\\Tabs\\MainPage.xaml")]
    public partial class MainPage : BasePage
    {
        IFirebaseAnalytics eventTracker;

        public MainPage()
        {
            InitializeComponent();
            // Needs a registered platform implementation, or this is null.
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var platform = DeviceInfo.Platform;
            // Runs on every appearance, including returning to this tab, so one event is logged
            // per visit.
            eventTracker.SendEvent("MainPage", new Dictionary<string, string> { ["platform"] = platform.ToString() });
        }
    }
}
