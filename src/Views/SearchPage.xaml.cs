/*
 * Logs a "SearchPage" analytics event tagged with the device platform every time the page appears,
 * through an analytics service resolved once in the constructor.
 */
using System.Collections.Generic;
using Prism.Navigation.Xaml;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.DebugRainbows;
using DalriRa.Services.Firebase;

namespace DalriRa.Views
{
    public partial class SearchPage : BasePage
    {
        private IFirebaseAnalytics eventTracker;
        public SearchPage()
        {
            InitializeComponent();

            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The platform value is turned into a string so it fits the event's string-to-string
            // parameter dictionary.
            var platform = DeviceInfo.Platform;

            eventTracker.SendEvent("SearchPage", new Dictionary<string, string>()
            {
                { "platform" , platform.ToString() }
            });
        }
    }
}
