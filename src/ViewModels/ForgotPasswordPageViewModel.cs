/*
 * Collects an e-mail address, checks it, and asks the authentication API to send a password
 * reminder. SendCommand runs Validate first, which shows an alert and stops on an empty or badly
 * formed address. Only after that is the request sent behind loading indicators, and a success
 * toast appears when the response reports success.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;
using DalriRa.Enums;
using DalriRa.Extensions;
using DalriRa.Helpers;
using DalriRa.Logging;
using DalriRa.Services;
using DalriRa.Services.Authentication.DTOs;
using DalriRa.Services.Common;
using DalriRa.Services.Dialog;

namespace DalriRa.ViewModels
{
    public class ForgotPasswordPageViewModel : ViewModelBase
    {
        private readonly IRestPoolService _restPoolService;
        public ForgotPasswordPageViewModel(
            INavigationService navigationService,
            IDialogService dialogService, 
            IDeviceService deviceService,
            ILoggingService loggingService, 
            IRestPoolService restPoolService
        )
            : base(navigationService, dialogService, deviceService, loggingService)
        {
            this._restPoolService = restPoolService;
        }

        #region Commands

        public DelegateCommand SendCommand
        {
            get
            {
                return new DelegateCommand(async () =>
                {
                    await ExecuteSendAsync();
                });
            }
        }

        #endregion

        #region Properties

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

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// The empty or whitespace check runs before the format check, so each attempt shows at
        /// most one alert.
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

            if (Email.IsEmailValid() == false)
            {
                await _dialogService.ShowAlertAsync("Hatalı e-posta adresi!", AppResources.AlertTitleGeneralWarning,
                    AppResources.AlertOK);

                return false;
            }

            return true;
        }

        private async Task ExecuteSendAsync()
        {
            if (!await Validate())
            {
                return;
            }
            // Email is wrapped in a ForgotPasswordRequestDto; a response without IsSuccess ends
            // the method with no message from this code.
            var response = await this.TryExecuteWithLoadingIndicatorsAsync(_restPoolService.AuthenticationAPI.ForgotPassword(new ForgotPasswordRequestDto(Email)));
            if (response.IsSuccess)
            {
                // Passes 2000 as the toast's duration argument.
                _dialogService.ShowNotification(ToastNotificationType.Success, "Şifre hatırlatma e-posta adresinize gönderilmiştir.", 2000);
            }
        }

        #endregion
    }
}
