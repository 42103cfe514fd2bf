/*
 * Shows the password-reset page; about a second after it appears, it focuses the email entry and
 * logs an analytics event tagged with the device platform.
 */
using DalriRa.Services.Firebase;
using Xamarin.Essentials;
using System.Collections.Generic;

namespace DalriRa.Views
{
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using DalriRa.Controls;

    public partial class ForgotPasswordPage : BasePage
    {
        #region Fields

        private IFirebaseAnalytics eventTracker;

        #endregion

        #region Constructors

        public ForgotPasswordPage()
        {
            InitializeComponent();
            // Resolved once per page instance and reused on every later appearance.
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
        }

        #endregion

        #region Methods

        protected async override void OnAppearing()
        {
            // Because the method is async void, the caller does not wait for this delay.
            await Task.Delay(1000);
            TheEmailEntry.Focus();
            base.OnAppearing();
            // This is sent on every appearance, not only the first.
            eventTracker.SendEvent("ForgotPasswordPage", new Dictionary<string, string>{
                            {"platform", DeviceInfo.Platform.ToString() },
                        });
        }

        #endregion
    }
}
