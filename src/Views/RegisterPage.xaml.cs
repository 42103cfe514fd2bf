/*
 * Code-behind for a registration page: it hides the status bar while the page is shown and
 * restores it when the page leaves, and it logs an analytics event with the device platform each
 * time the page appears.
 */
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalriRa.Services;
using DalriRa.Services.Firebase;

namespace DalriRa.Views
{
    public partial class RegisterPage : ContentPage
    {
        private IFirebaseAnalytics eventTracker;

        public RegisterPage()
        {
            InitializeComponent();
            // With both colors set to white, the checkbox color does not change between checked
            // and unchecked.
            TheIstanbulCheckbox.SelectedColor = Color.White;
            TheIstanbulCheckbox.UnselectedColor = Color.White;
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
        }

        protected override void OnAppearing()
        {
            DependencyService.Resolve<IStatusBar>().HideStatusBar();
            base.OnAppearing();
            var platform = DeviceInfo.Platform;
            // This runs on every appearance, so returning to the page logs the event again.
            eventTracker.SendEvent("RegisterPage", new Dictionary<string, string> { { "platform", platform.ToString() } });
        }

        protected override void OnDisappearing()
        {
            // Undoes the hide in OnAppearing.
            DependencyService.Resolve<IStatusBar>().ShowStatusBar();
            base.OnDisappearing();
        }
    }
}
