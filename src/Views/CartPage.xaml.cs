using Xamarin.Forms;

using Xamarin.Forms.Xaml;
using DalriRa.Services.Firebase;

namespace DalriRa.Views
{
    public partial class CartPage : BasePage
    {



        IFirebaseAnalytics eventTracker;



        public CartPage()
        {
            InitializeComponent();
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // ToString gives the platform name, such as "Android" or "iOS".
            var platform = Xamarin.Essentials.DeviceInfo.Platform;



            // Runs on every appearance, so returning to the cart sends another page-view event.
            eventTracker.SendEvent("CartPage", new System.Collections.Generic.Dictionary<string, string>() {
                {"platform", platform.ToString() }
            });

        }

    }
}
