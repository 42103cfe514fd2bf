/*
 * Loads one product by id, shows its details and places it on a map. InitializeAsync takes the id
 * from a one-shot value in Settings or from the "id" navigation parameter, sends a view_item
 * analytics event and hands the id to FillProductDetail. That method calls the category API
 * through the REST pool and turns line breaks in three text fields into HTML breaks. It then
 * publishes the product, photo count and title, adds a pin and moves the camera to the product's
 * coordinates. MainState moves through Loading to None on success, or ends at Empty or Error.
 */
using System;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System.Threading.Tasks;
using DalriRa.Services.Dialog;
using DalriRa.Logging;
using Xamarin.Essentials;
using DalriRa.Extensions;
using DalriRa.Controls;
using Xamarin.Forms.GoogleMaps;
using DalriRa.Services.Common;
using DalriRa.Services.Category.DTOs;
using DalriRa.Services.Firebase;
using Xamarin.Forms;
using System.Collections.Generic;
using DalriRa.Helpers;

namespace DalriRa.ViewModels
{
    public class ProductDetailPageViewModel : ViewModelBase
    {
        #region Private Members

        private readonly IRestPoolService _restPoolService;
        /// <summary>
        /// Fetched from the Xamarin.Forms DependencyService rather than injected through the
        /// constructor.
        /// </summary>
        private IFirebaseAnalytics eventTracker;
        private ProductDetailDto _product;
        private string _photoCount;
        private int _selectedViewModelIndex;
        /// <summary>
        /// Holds the map control, and FillProductDetail adds its pin here, so it must be set before
        /// a product loads.
        /// </summary>
        private Map _map;
        private CameraUpdate _initialCameraPosition;
        #endregion

        #region Constructors

        public ProductDetailPageViewModel(INavigationService navigationService, IDialogService dialogService,
            IDeviceService deviceService, ILoggingService loggingService, IRestPoolService restPoolService) :
            base(navigationService, dialogService, deviceService, loggingService)
        {
            _restPoolService = restPoolService;
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
            SelectedViewModelIndex = 0;

            // A fixed starting view at zoom 15, used until the product's own coordinates replace
            // it.
            InitialCameraPosition = CameraUpdateFactory.NewPositionZoom(new Position(41.015137, 28.979530), 15);

        }

        #endregion

        #region Commands


        /// <summary>
        /// Passes the product's image URL list to the gallery page under the "photos" key.
        /// </summary>
        public DelegateCommand<ProductDetailDto> NavigationPhotoGalleryCommand => new DelegateCommand<ProductDetailDto>(async arg =>
        {
            await NavigationService.NavigateAsync(Screens.PhotoGalleryPage, ("photos", arg.ImageUrls));
        });

        public DelegateCommand<string> PhoneCallCommand => new DelegateCommand<string>(arg =>
            {
                // Whitespace is stripped before dialing, so a number written as "0212 555 12 12"
                // is opened as "02125551212".
                PhoneDialer.Open(arg.RemoveWhiteSpace());
            });

        public DelegateCommand<ProductDetailDto> ShareCommand => new DelegateCommand<ProductDetailDto>( async arg =>
            {
                if (arg == null)
                    return;

                // The share title is cut to 30 characters with a "..." suffix, which is the same
                // limit used for the page title.
                ShareTextRequest request = new ShareTextRequest()
                {
                    Uri = arg.Url,
                    Title = arg.Name.Truncate(30, "...")
                };
                await Share.RequestAsync(request).ConfigureAwait(false);
            });


        public DelegateCommand NavigateToBasketPageCommand => new DelegateCommand(async () =>
        {
            // Hands the currently loaded Product to the basket page under the "product" key.
            await NavigationService.NavigateAsync(Screens.AddToBasketPage, ("product", Product));

        });

        public DelegateCommand GoBackCommand => new DelegateCommand(async () =>
        {
            await NavigationService.GoBackAsync();
        });


        public DelegateCommand<string> CallNowCommand => new DelegateCommand<string>(arg =>
        {
            // Behaves the same as PhoneCallCommand.
            PhoneDialer.Open(arg.RemoveWhiteSpace());
        });

        public DelegateCommand<string> RedirectUrlCommand => new DelegateCommand<string>(async arg =>
        {
            try
            {
                // Any exception from opening the external browser is caught and dropped, so a
                // malformed address does not escape the command.
                await Browser.OpenAsync(arg.RemoveWhiteSpace(), BrowserLaunchMode.External).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

        });

        #endregion

        #region Properties

        public ProductDetailDto Product
        {
            get { return _product; }
            set
            {
                if (Object.Equals(_product, value))
                    return;

                SetProperty(ref _product, value);
            }
        }

        public string PhotoCount
        {
            get { return _photoCount; }
            set
            {
                // Uses an ordinal comparison, so only an exact text match skips the update.
                if (string.Equals(_photoCount, value, StringComparison.Ordinal))
                    return;

                SetProperty(ref _photoCount, value);
            }
        }
        public int SelectedViewModelIndex
        {
            get { return _selectedViewModelIndex; }
            set
            {
                if (_selectedViewModelIndex == value)
                    return;

                SetProperty(ref _selectedViewModelIndex, value);
            }
        }
        public Map Map
        {
            get { return _map; }
            set
            {
                if (Object.Equals(_map, value))
                    return;

                SetProperty(ref _map, value);
            }
        }

        public CameraUpdate InitialCameraPosition
        {
            get { return _initialCameraPosition; }
            set
            {
                if (Object.Equals(_initialCameraPosition, value))
                    return;

                SetProperty(ref _initialCameraPosition, value);
            }
        }

        #endregion

        #region Overrides

        public override async Task InitializeAsync(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            long id = 0;
            // A product id left in Settings is used once. It is read and then reset to 0, so a
            // later visit does not reopen the same product.
            if (Settings.ProductId > 0)
            {
                id = Settings.ProductId;
                Settings.ProductId = 0;
            }            

            // A navigation "id" overrides the Settings value. With Settings.ProductId 5 and an
            // "id" of 7, the page loads 7, and the stored 5 is still cleared. The value must be a
            // boxed long for the cast to succeed.
            if (parameters.ContainsKey("id"))
            {
                id = (long)parameters["id"];
            }

            // The event is sent before the id is validated, so it also fires with id 0.
            eventTracker.SendEvent("view_item", new Dictionary<string, string>() { { "item_id", id.ToString() } });

                await FillProductDetail(id);
        }

        private async Task FillProductDetail(long id)
        {
            // Zero or a negative number means no id was supplied, so the page shows its empty
            // state without calling the API.
            if (id <= 0)
            {
                MainState = Xamarin.Forms.StateSquid.State.Empty;
                return;
            }

            MainState = Xamarin.Forms.StateSquid.State.Loading;
            // The API call runs inside a wrapper that returns a result object with an error flag
            // and a value, both checked below.
            var operationResult = await this.TryExecuteWithLoadingIndicatorsAsync(_restPoolService.CategoryAPI.GetProductDetail(id));
            if (operationResult.IsError)
            {
                MainState = Xamarin.Forms.StateSquid.State.Error;
                return;
            }

            // A missing response or an empty product list is shown as empty, not as an error, and
            // only the first product is used.
            if (operationResult.Value.IsNullOrEmpty() || operationResult.Value.Products.IsNullOrEmpty())
            {
                MainState = Xamarin.Forms.StateSquid.State.Empty;
                return;
            }
            try
            {
                ProductDetailDto productDetail = operationResult.Value.Products[0];
                // These edits change the same object that is assigned to Product below, so the
                // bound view sees HTML line breaks. A null field throws here and lands in the
                // catch, which sets Error.
                productDetail.DealText = productDetail.DealText.Replace("\r\n", "<br/>");
                productDetail.Requirements = productDetail.Requirements.Replace("\r\n", "<br/>");
                productDetail.PlaceInfo = productDetail.PlaceInfo.Replace("\r\n", "<br/>");

                Product = operationResult.Value.Products[0];
                PhotoCount = Product.ImageUrls.Count.ToString();

                Title = Product.Name.Truncate(30, "...");

                // The state becomes None before the map work, so a failure in the pin or camera
                // steps switches an already visible page to Error.
                MainState = Xamarin.Forms.StateSquid.State.None;

                Pin pin = new Pin()
                {
                    Address = Product.PlaceInfo.RemoveHtml(),
                    Position = new Position(Product.Latitude.ToDouble(), Product.Longitude.ToDouble()),
                    Label = Product.Name,
                    IsDraggable = false,
                    IsVisible = true,
                    Type = PinType.Place,
                    Icon = BitmapDescriptorFactory.FromView(new BindingPinView("", "default_pin.png")),
                };

                // Map must already be assigned; if it is null, this access throws and the catch
                // sets Error.
                Map.Pins.Add(pin);
                Map.SelectedPin = pin;


                // Recentres the camera on the product at the same zoom as the default set in the
                // constructor.
                InitialCameraPosition = CameraUpdateFactory.NewPositionZoom(new Position(Product.Latitude.ToDouble(), Product.Longitude.ToDouble()), 15);
            }
            catch (Exception ex)
            {
                MainState = Xamarin.Forms.StateSquid.State.Error;
                Logging.Error(ex);
            }
        }


        #endregion


    }
}
