/*
 * Shows a list of photo strings passed in through navigation, under a fixed gallery title.
 * OnNavigatedTo reads the "photos" parameter and copies it into an ObservableCollection for the
 * view to bind to.
 */
using Prism.Navigation;
using Prism.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DalriRa.Extensions;
using DalriRa.Helpers;
using DalriRa.Logging;
using DalriRa.Services.Common;
using DalriRa.Services.Dialog;

namespace DalriRa.ViewModels
{
    public class PhotoGalleryPageViewModel : ViewModelBase
    {
        public PhotoGalleryPageViewModel(
            INavigationService navigationService,
            IDialogService dialogService, 
            IDeviceService deviceService, 
            ILoggingService loggingService
        )
            : base(navigationService, dialogService, deviceService, loggingService)
        {
            Title = "Fotoğraf Galerisi";
        }

        private ObservableCollection<string> _photos;
        public ObservableCollection<string> Photos
        {
            get => _photos;
            set
            {
                if (Equals(Photos, value))
                {
                    return;
                }

                SetProperty(ref _photos, value);
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("photos"))
            {
                // The value must be a List<string> or the cast throws; without the key, Photos
                // keeps its previous value, which starts as null.
                var photos = (List<string>)parameters["photos"];


                Photos = new ObservableCollection<string>(photos);
            }
        }
    }
}
