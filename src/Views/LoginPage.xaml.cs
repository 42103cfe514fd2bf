/*
 * Login page code-behind. When built, it resolves the platform's IFirebaseAnalytics through
 * DependencyService. Each time the page appears, it sends a LoginPage event carrying the device
 * platform name.
 */
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using DalriRa.Services.Firebase;

namespace DalriRa.Views
{
    public partial class LoginPage : BasePage
    {
        IFirebaseAnalytics eventTracker;

        public LoginPage()
        {
            InitializeComponent();
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var platform = DeviceInfo.Platform;
            eventTracker.SendEvent("LoginPage", new Dictionary<string, string> { { "platform", platform.ToString() } });
        }
    }
}
