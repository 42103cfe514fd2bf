/*
 * Settings page that logs an analytics event named "SettingsPage", tagged with the device
 * platform, whenever it appears, using a tracker fetched once from the dependency service in the
 * constructor.
 */
using System.Collections.Generic;
using DalriRa.Services.Firebase;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace DalriRa.Views
{
    public partial class SettingsPage : BasePage
    {
        IFirebaseAnalytics eventTracker;

        public SettingsPage()
        {
            InitializeComponent();
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var platform = DeviceInfo.Platform;
            // This runs on every appearance, so navigating back to the page sends another event.
            eventTracker.SendEvent("SettingsPage", new Dictionary<string, string> {
                { "platform", platform.ToString() }
            });
        }
    }
}
