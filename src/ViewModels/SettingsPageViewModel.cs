/*
 * Handles the settings actions that end the session. Logout asks for confirmation and then runs
 * KillThemAll. Changing the password prompts for a new one and sends it through the authentication
 * API; if that succeeds, it also runs KillThemAll. KillThemAll clears the stored session values,
 * the Facebook client login, the local notification store and the file cache, and then navigates
 * back.
 */
using System.Threading.Tasks;
using Acr.UserDialogs;
using MonkeyCache.FileStore;
using Plugin.FacebookClient;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DalriRa.Data;
using DalriRa.Helpers;
using DalriRa.Logging;
using DalriRa.Services.Common;
using DalriRa.Services.Dialog;

namespace DalriRa.ViewModels
{
    public class SettingsPageViewModel : ViewModelBase
    {
        #region Dependencies

        private readonly IRestPoolService _restPoolService;

        #endregion

        #region Constructors

        public SettingsPageViewModel(INavigationService navigationService,
                                     IDialogService dialogService,
                                     IDeviceService deviceService,
                                     ILoggingService loggingService,
                                     IRestPoolService restPoolService) : base(navigationService, dialogService, deviceService, loggingService)
        {
            _restPoolService = restPoolService;
        }

        #endregion

        #region Commands
        public DelegateCommand LogoutCommand => new DelegateCommand(async () => await ExecuteLogoutAsync());
        public DelegateCommand ChangePasswordCommand => new DelegateCommand(async () => await ExecuteChangePasswordAsync());
        #endregion

        #region Methods
        /// <summary>
        /// Stored credentials and caches are cleared before GoBackAsync, so Settings no longer
        /// holds the old token by the time the previous page is shown. The using block disposes the
        /// notification service once its rows are deleted.
        /// </summary>
        private async Task KillThemAll()
        {
            Settings.CustGuid = "";
            Settings.ExpireTimeTicks = 0;
            Settings.Token = "";
            Settings.PlayerId = "";
            Settings.FacebookActiveToken = "";
            CrossFacebookClient.Current.Logout();

            using (var liteDbService = new NotificationLiteDbService())
            {
                await liteDbService.DeleteAllAsync();
            }
            // Removes every entry in the MonkeyCache barrel, not only expired ones.
            Barrel.Current.EmptyAll();
            await NavigationService.GoBackAsync();
        }
        private async Task ExecuteLogoutAsync()
        {
            var answer = await _dialogService.ConfirmAsync("Çıkış yapmak istediğinize emin misiniz?",
                                                AppResources.AlertTitleGeneralWarning,
                                                "Onayla",
                                                "Vazgeç");
            // Declining leaves the session untouched.
            if (answer == false)
            {
                return;
            }

            await KillThemAll();
        }
        private async Task ExecuteChangePasswordAsync()
        {
            var response = await _dialogService.PromptAsync("", "Şifre Değiştir", "Değiştir", "Vazgeç",
                                                    "Yeni Şifreniz",
                                                    inputType: InputType.Default);
            // A cancelled prompt or a blank entry stops here without calling the API; any other
            // text is sent exactly as typed.
            if (!response.Ok || string.IsNullOrWhiteSpace(response.Value))
            {
                return;
            }

            var password = response.Value;

            var dataResult = await this.TryExecuteWithLoadingIndicatorsAsync(_restPoolService.AuthenticationAPI.ChangePassword(password));
            if (dataResult.IsError)
            {
                _dialogService.ShowAlertAsync("Şifreniz değiştirilemedi. Lütfen daha sonra tekrar deneyiniz.", "Uyarı", "Tamam");
                return;
            }

            await _dialogService.ShowAlertAsync("Şifreniz başarıyla değiştirilmiştir", "Bilgi", "Tamam");

            // After a successful change the session is cleared, so the user has to sign in again.
            await KillThemAll();
        }
        #endregion
    }
}
