/*
 * Logs an analytics event named "AddToBasketPage", tagged with the device platform, every time
 * this page appears, using an analytics service looked up once when the page is built.
 */
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalriRa.Services.Firebase;

namespace DalriRa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddToBasketPage : BasePage
    {
        private IFirebaseAnalytics eventTracker;

        public AddToBasketPage()
        {
            InitializeComponent();
            // Looked up once here, so each later appearance reuses the same instance.
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Sent as its string form, such as "Android" or "iOS".
            var devicePlatform = DeviceInfo.Platform;
            eventTracker.SendEvent("AddToBasketPage", new Dictionary<string, string>
            {
                { "platform", devicePlatform.ToString() }
            });
        }
    }
}
