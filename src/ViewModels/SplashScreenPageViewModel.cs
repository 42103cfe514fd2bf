/*
 * Runs the startup sequence once the splash page is shown. It pauses briefly, loads city names
 * from the category API, and reads the last known location into Settings. Finally it replaces the
 * navigation stack with the main tabbed page. The city and location steps catch their own
 * exceptions, so a failure in either still lets the app reach the main page. The coordinates
 * written here are the ones the registration page later sends.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using DalriRa.Extensions;
using DalriRa.Helpers;
using DalriRa.Logging;
using DalriRa.Services;
using DalriRa.Services.Category.DTOs;
using DalriRa.Services.Common;
using DalriRa.Services.Dialog;
using DalriRa.Services.Firebase;

namespace DalriRa.ViewModels
{
    public class SplashScreenPageViewModel : ViewModelBase
    {
        #region Dependencies

        private readonly IRestPoolService _restPoolService;

        #endregion

        #region Templates

        /// <summary>
        /// Filled by FillCity from the category navigations; it stays null when the call returns
        /// nothing usable.
        /// </summary>
        private List<string> _cities;

        #endregion

        #region Constructors
        public SplashScreenPageViewModel(INavigationService navigationService,
                                     IDialogService dialogService,
                                     IDeviceService deviceService,
                                     ILoggingService loggingService,
                                     IRestPoolService restPoolService) : base(navigationService, dialogService, deviceService, loggingService)
        {
            _restPoolService = restPoolService;
        }

        #endregion

        #region Properties

        private List<string> Cities
        {
            get => _cities;
            set
            {
                if (object.Equals(Cities, value))
                {
                    return;
                }

                SetProperty(ref _cities, value);
            }
        }

        #endregion
        #region Events
        /// <summary>
        /// This override is async void, so the caller does not wait for it. The steps run one after
        /// another: the half-second delay first and the navigation last.
        /// </summary>
        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            await Task.Delay(500);
            await FillCity();
            await GetLocation();
            await NavigateToMainPage();
        }
        #endregion
        #region Methods


        /// <summary>
        /// Does not ask for permission: any status other than granted returns early and leaves the
        /// stored coordinates as they were. A null last known location also leaves them unchanged,
        /// and any exception is swallowed.
        /// </summary>
        private async Task GetLocation()
        {
            try
            {
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                if (status != PermissionStatus.Granted)
                {
                    return;
                }
                var location = await Geolocation.GetLastKnownLocationAsync();
                if (location != null)
                {
                    Settings.DefaultLatitude = location.Latitude;
                    Settings.DefaultLongitude = location.Longitude;
                }
            }
            catch { }
        }

        /// <summary>
        /// Each guard returns early when the extension reports the category result, its Navigations
        /// or the materialised list as null or empty, and Cities is then left unchanged. Any
        /// exception from the call or the mapping is logged.
        /// </summary>
        private async Task FillCity()
        {
            try
            {
                var categoryDataResult = await _restPoolService.CategoryAPI.GetCategories(false).WithTimeout(2000);
                if (categoryDataResult.IsNullOrEmpty())
                {
                    return;
                }
                if (categoryDataResult.Navigations.IsNullOrEmpty())
                {
                    return;
                }
                var navigations = categoryDataResult.Navigations.ToList();
                if (navigations.IsNullOrEmpty())
                {
                    return;
                }

                // City names are sorted in default string order, and duplicates are kept.
                var cities = navigations.Select(s => s.CityName).OrderBy(s => s).ToList();

                Cities = new List<string>(cities);
            }
            catch (System.Exception ex)
            {
                Logging.Error(ex);
            }
        }

        private async Task NavigateToMainPage()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationService.NavigateAsync($"app:///{Screens.NavigationPage}/{Screens.MainTabbedPage}?selectedTab={Screens.MainPage}");
            });
        }

        private void SaveNotificationData()
        {

        }

        #endregion
    }
}
