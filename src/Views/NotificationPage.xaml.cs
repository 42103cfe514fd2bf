/*
 * Page that, each time it appears, reports a "NotificationPage" analytics event tagged with the
 * device platform, using a tracker resolved once through DependencyService in the constructor.
 */
using Xamarin.Forms;
using DalriRa.Services.Firebase;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace DalriRa.Views
{
    public partial class NotificationPage : BasePage
    {
        private IFirebaseAnalytics eventTracker;

        public NotificationPage()
        {
            InitializeComponent();
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var currentPlatform = DeviceInfo.Platform;

            // The platform value is sent as its ToString text under the "platform" key.
            eventTracker.SendEvent("NotificationPage", new Dictionary<string, string> 
            {
                { "platform", currentPlatform.ToString() }
            });
        }
    }
}
