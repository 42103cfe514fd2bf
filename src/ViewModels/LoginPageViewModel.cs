/*
 * Signs the user in with e-mail and password or with Facebook, stores the returned session in
 * Settings, and closes the login page. Both paths send DeviceTypeId and the default latitude and
 * longitude. When a non-empty Authtoken comes back, both store Token, CustGuid and
 * ExpireTimeTicks, and AddToBasketPageViewModel checks Token to decide whether to call the cart
 * API. Only the e-mail path validates input, shows server token errors and sends a "login"
 * analytics event. OnNavigatedTo also closes the page when it is reached with a "fromRegister"
 * parameter.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.FacebookClient;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using DalriRa.Enums;
using DalriRa.Extensions;
using DalriRa.Helpers;
using DalriRa.Logging;
using DalriRa.Services;
using DalriRa.Services.Authentication.DTOs;
using DalriRa.Services.Cache;
using DalriRa.Services.Common;
using DalriRa.Services.Dialog;
using DalriRa.Services.Firebase;

namespace DalriRa.ViewModels
{
    public class LoginPageViewModel : ViewModelBase
    {
        IFirebaseAnalytics eventTracker;
        private readonly IRestPoolService _restPoolService;

        public LoginPageViewModel(
            INavigationService navigationService,
            IDialogService dialogService, 
            IDeviceService deviceService,
            ILoggingService loggingService,
            IRestPoolService restPoolService
        )
            : base(navigationService, dialogService, deviceService, loggingService)
        {
            this._restPoolService = restPoolService;
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
        }

        #region Commands

        public DelegateCommand LoginCommand
        {
            get
            {
                return new DelegateCommand(async () =>
                {
                    await ExecuteLoginAsync();
                });
            }
        }

        public DelegateCommand LoginWithFbCommand
        {
            get
            {
                return new DelegateCommand(async () =>
                {
                    await ExecuteLoginWithFbAsync();
                });
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Maps Device.RuntimePlatform to the id sent with both login requests: "iOS" gives "200",
        /// "Android" gives "300", and any other platform an empty string.
        /// </summary>
        public string DeviceTypeId
        {
            get
            {
                var deviceType = Device.RuntimePlatform;

                switch (deviceType)
                {
                    case "iOS":
                        return "200";
                    case "Android":
                        return "300";
                    default:
                        return "";
                }
            }
        }

        private string _email;
        public string Email
        {
            get => _email;
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _email, value);
            }
        }
        private string _password;
        public string Password
        {
            get => _password;
            set
            {
                if (string.Equals(_password, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _password, value);
            }
        }

        #endregion Properties

        #region Private Methods

        private async Task ExecuteLoginAsync()
        {
            if (!await Validate())
                return;

            var playerId = Settings.PlayerId;


            // Invariant culture keeps "." as the decimal separator, so 41.5 stays "41.5" even
            // where the device culture would write "41,5".
            var defaultLat = Settings.DefaultLatitude.ToString(CultureInfo.InvariantCulture);
            var defaultLng = Settings.DefaultLongitude.ToString(CultureInfo.InvariantCulture);

            var result = await this.TryExecuteWithLoadingIndicatorsAsync(_restPoolService.AuthenticationAPI.Login(new LoginRequestDto(Email, Password, playerId, DeviceTypeId, defaultLat, defaultLng)));

            // An error result ends the method here without an alert from this method.
            if (result.IsError)
                return;

            // A call that succeeds but has an empty token is treated as a failed login; if there
            // are Token error messages, they are joined with ", " into a single alert.
            if (result.Value.Authtoken.IsNullOrEmpty())
            {
                if (result.Value.Errors.Token.Any())
                {
                    await _dialogService.ShowAlertAsync(result.Value.Errors.Token.ToDelimitedString(", "),
                        AppResources.AlertTitleGeneralWarning, AppResources.AlertOK);
                }
                return;
            }

            // The three session values are written before leaving, so they are in place when the
            // previous page resumes.
            Settings.Token = result.Value.Authtoken;
            Settings.CustGuid = result.Value.CustGuid.ToString();
            Settings.ExpireTimeTicks = result.Value.ExpireTimeTicks;
            eventTracker.SendEvent("login", new System.Collections.Generic.Dictionary<string, string> { { "method", "email" } });
            await NavigationService.GoBackAsync(null, true, true);
        }

        /// <summary>
        /// Checks Email, then Password, and stops at the first empty or whitespace value with its
        /// own alert; the e-mail format is not checked on this path.
        /// </summary>
        private async Task<bool> Validate()
        {
            if (Email.IsNullOrWhiteSpace())
            {
                await _dialogService.ShowAlertAsync("E-Posta bilgisi boş olamaz!",
                    AppResources.AlertTitleGeneralWarning,
                    AppResources.AlertOK);

                return false;
            }

            if (Password.IsNullOrWhiteSpace())
            {
                await _dialogService.ShowAlertAsync("Şifre bilgisi boş olamaz!",
                    AppResources.AlertTitleGeneralWarning,
                    AppResources.AlertOK);

                return false;
            }
            return true;
        }

        private async Task ExecuteLoginWithFbAsync()
        {
            // Requests the email and public_profile permissions; when the login result's Data is
            // false, the method does nothing more.
            var permissions = new string[] { "email", "public_profile" };
            var fbLoginResponse = await CrossFacebookClient.Current.LoginAsync(
                permissions: permissions
            );

            if (fbLoginResponse.Data)
            {
                var activeToken = CrossFacebookClient.Current.ActiveToken;

                // The Facebook token is kept in Settings and also sent to the server, which
                // answers with the app's own Authtoken.
                Settings.FacebookActiveToken = activeToken;
                var defaultLat = Settings.DefaultLatitude.ToString(CultureInfo.InvariantCulture);
                var defaultLng = Settings.DefaultLongitude.ToString(CultureInfo.InvariantCulture);

                var result = await this.TryExecuteWithLoadingIndicatorsAsync(
                    _restPoolService.AuthenticationAPI
                    .LoginWithFb(new LoginWithFbRequestDto(
                        activeToken,
                        DeviceTypeId,
                        defaultLat,
                        defaultLng)));

                // Unlike the e-mail path, an error or empty token ends here with no alert, and
                // success sends no analytics event.
                if (result.IsError || result.Value.Authtoken.IsNullOrEmpty())
                    return;

                Settings.Token = result.Value.Authtoken;
                Settings.CustGuid = result.Value.CustGuid.ToString();
                Settings.ExpireTimeTicks = result.Value.ExpireTimeTicks;

                await NavigationService.GoBackAsync(null, true, true);
            }
        }
        #endregion

        /// <summary>
        /// Declared async void so navigation can be awaited inside a void override; a
        /// "fromRegister" parameter makes the login page close as soon as it is reached.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("fromRegister"))
            {
                await NavigationService.GoBackAsync(null, true, true);
            }
        }
    }
}
