/*
 * Logs a "FilterPage" analytics event, tagged with the device platform, each time the page
 * appears, using a tracker resolved once at construction.
 */
using System.Collections.Generic;
using Xamarin.Essentials;
using DalriRa.Services.Firebase;

namespace DalriRa.Views
{
    public partial class FilterPage : BasePage
    {
        IFirebaseAnalytics eventTracker = null;
        public FilterPage()
        {
            InitializeComponent();
            eventTracker = Xamarin.Forms.DependencyService.Get<IFirebaseAnalytics>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var type = DeviceInfo.Platform;

            // Runs on every appearance, so returning to the page logs it again.
            eventTracker.SendEvent("FilterPage", new Dictionary<string, string> {
                {"platform", type.ToString()}
            });
        }
    }
}
