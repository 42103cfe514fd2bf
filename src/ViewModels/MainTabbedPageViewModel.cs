/*
 * Provides the binding context for the main tabbed page; it adds nothing to ViewModelBase and only
 * passes the navigation, dialog, device and logging services to the base constructor.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DalriRa.Helpers;
using DalriRa.Logging;
using DalriRa.Services;
using DalriRa.Services.Common;
using DalriRa.Services.Dialog;

namespace DalriRa.ViewModels
{
    public class MainTabbedPageViewModel : ViewModelBase
    {

        public MainTabbedPageViewModel(
            INavigationService navigationService,
            IDialogService dialogService, 
            IDeviceService deviceService, 
            ILoggingService loggingService
        )
            : base(navigationService, dialogService, deviceService, loggingService)
        {
        }
    }
    
}
