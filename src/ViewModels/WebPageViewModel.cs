/*
 * Shows a page whose Title and Source strings arrive as navigation parameters. When
 * RegisterActionCommand runs, it returns to the previous page with "paymentSuccess" and an order
 * id.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using Xamarin.Forms;
using DalriRa.Logging;
using DalriRa.Services.Common;
using DalriRa.Services.Dialog;

namespace DalriRa.ViewModels
{
    public class WebPageViewModel : ViewModelBase
    {

        public WebPageViewModel(
            INavigationService navigationService,
            IDialogService dialogService, 
            IDeviceService deviceService,
            ILoggingService loggingService
        )
            : base(navigationService, dialogService, deviceService, loggingService)
        {

        }

        #region Commands

        public DelegateCommand<object> RegisterActionCommand
        {
            get
            {
                // The argument becomes the "orderId" parameter through ToString, or null when no
                // argument is given, and paymentSuccess is always true. Navigation is posted with
                // BeginInvokeOnMainThread, so the command can be raised from a non-UI thread.
                return new DelegateCommand<object>((arg) =>
                {
                    Device.BeginInvokeOnMainThread(async () => {
                        await NavigationService.GoBackAsync(("paymentSuccess", true), ("orderId", arg?.ToString()));
                    });
                });
            }
        }

        #endregion

        #region Properties

        private string _source;
        public string Source
        {
            get => _source;
            set
            {
                if (string.Equals(_source, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _source, value);
            }
        }

        #endregion Properties

        #region Overrides

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Both keys must be present, and with only one neither Title nor Source changes; each
            // value must be a string or the cast throws.
            if (parameters.ContainsKey("title") && parameters.ContainsKey("source"))
            {
                Title = (string)parameters["title"];
                Source = (string)parameters["source"];
            }
        }

        #endregion
    }
}
