/*
 * Backs a map page that loads product pins around the last recorded camera position. Every search,
 * whether from navigation, SearchCommand or a filter reset, builds its request from
 * LastCameraPosition, Filter and SearchText. It then replaces MyPlaces with pins whose Tag carries
 * each product's JSON. Camera moves only record the position, so the next search uses it.
 * SelectPinCommand decodes a pin's Tag to fill Product. InfoWindowCommand and
 * NavigateProductPageCommand open the product detail page with the product id.
 */
namespace DalriRa.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using Acr.UserDialogs;
    using Flurl;
    using MonkeyCache.FileStore;
    using Newtonsoft.Json;
    using Prism;
    using Prism.Commands;
    using Prism.Navigation;
    using Prism.Services;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.GoogleMaps;
    using DalriRa.Extensions;
    using DalriRa.Helpers;
    using DalriRa.Logging;
    using DalriRa.Models;
    using DalriRa.Models.NearMe;
    using DalriRa.Services.Category.DTOs;
    using DalriRa.Services.Common;
    using DalriRa.Services.Dialog;

    public class NearMePageViewModel : ViewModelBase, IActiveAware
    {
        private readonly IRestPoolService _restPoolService;
        private CameraPosition lastCameraPosition;
        private FilterModel filter;
        private ObservableCollection<PlaceModel> _myplaces;
        private string _searchText;
        private ProductModel _product;

        public NearMePageViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            IDeviceService deviceService,
            ILoggingService loggingService,
            IRestPoolService restPoolService)
            : base(navigationService, dialogService, deviceService, loggingService)
        {
            this._restPoolService = restPoolService;
            IsActiveChanged += HandleIsActiveTrue;
            IsActiveChanged += HandleIsActiveFalse;
            this.Title = "Yakınımda";
            this.MyPlaces = new ObservableCollection<PlaceModel>();
            // Starting camera target and zoom 15, used by searches until ExecuteCameraMoving
            // replaces it.
            this.LastCameraPosition = new CameraPosition(new Position(41.015137, 28.979530), 15);
        }

        /// <summary>
        /// Each of these expression-bodied command properties builds a new DelegateCommand on every
        /// read. The search argument is ignored, because ExecuteSearchAsync takes its text from
        /// SearchText.
        /// </summary>
        public DelegateCommand<string> SearchCommand => new DelegateCommand<string>(async arg => await this.ExecuteSearchAsync(arg));

        public DelegateCommand<object> CameraMovingCommand => new DelegateCommand<object>(arg => this.ExecuteCameraMoving(arg));

        public DelegateCommand<object> InfoWindowCommand => new DelegateCommand<object>(async arg => await this.ExecuteInfoWindowAsync(arg));

        public DelegateCommand<object> SelectPinCommand => new DelegateCommand<object>(async arg => await this.ExecuteSelectPinAsync(arg));

        public DelegateCommand<ProductModel> NavigateProductPageCommand => new DelegateCommand<ProductModel>(async (arg) => await this.ExecuteNavigateProductPageAsync(arg));

        /// <summary>
        /// Clears the product chosen by SelectPinCommand.
        /// </summary>
        public DelegateCommand MapCommand => new DelegateCommand(() => this.Product = null);

        public DelegateCommand ResetFilterCommand => new DelegateCommand(async () => await this.ExecuteResetFilter());

        private CameraPosition LastCameraPosition
        {
            // Read by PrepareSearchMapRequest and written by ExecuteCameraMoving.
            get => this.lastCameraPosition;
            set
            {
                if (object.Equals(this.lastCameraPosition, value))
                {
                    return;
                }

                this.lastCameraPosition = value;
                this.RaisePropertyChanged();
            }
        }

        private FilterModel Filter
        {
            get => this.filter;
            set
            {
                if (object.Equals(this.filter, value))
                {
                    return;
                }

                this.filter = value;
                this.RaisePropertyChanged();
            }
        }

        private Dictionary<long, string> Categories => new Dictionary<long, string>()
        {
            { 218, "Yeme-İçme" },
            { 219, "Eğitim-Kurs" },
            { 220, "Ürün" },
            { 221, "Eğlence" },
            { 222, "Turizm" },
            { 223, "Çocuk" },
            { 224, "Sağlık-Güzellik-Kişisel Bakım" },
            { 225, "Diğer" },
            { 226, "Profesyonel Hizmetler" },
            { 227, "Eğitim" }
        };

        /// <summary>
        /// ObservableCollection does not override Equals, so the check compares references, and
        /// each new collection from Search raises PropertyChanged.
        /// </summary>
        public ObservableCollection<PlaceModel> MyPlaces
        {
            get => this._myplaces;
            set
            {
                if (object.Equals(this.MyPlaces, value))
                {
                    return;
                }

                this.SetProperty(ref _myplaces, value);
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                if (string.Equals(_searchText, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.SetProperty(ref _searchText, value);
            }
        }

        public ProductModel Product
        {
            get => _product;
            set
            {
                if (object.Equals(this._product, value))
                {
                    return;
                }

                this.SetProperty(ref _product, value);
            }
        }

        /// <summary>
        /// Product is cleared on every arrival. A "filter" parameter replaces Filter and is
        /// searched with directly. Without one, the search runs through SearchCommand with the
        /// current Filter and SearchText and is not awaited here.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            this.Product = null;
            if (parameters.ContainsKey("filter"))
            {
                this.Filter = (FilterModel)parameters["filter"];
                await this.Search(this.PrepareSearchMapRequest());
                return;
            }

            this.SearchCommand?.Execute("");
        }

        private async Task Search(SearchMapRequestDto request)
        {
            // On error the method returns early and MyPlaces keeps the pins from the previous
            // search; an empty list clears them.
            var response = await this.TryExecuteWithLoadingIndicatorsAsync(this._restPoolService.CategoryAPI.SearchMap(request));
            if (response.IsError)
            {
                return;
            }

            if (response.Value.MapProducts.IsNullOrEmpty())
            {
                this.MyPlaces = new ObservableCollection<PlaceModel>();
                return;
            }

            var data = response.Value.MapProducts;

            // Any exception while building the pins is logged, and MyPlaces keeps its previous
            // contents because the assignment comes last.
            try
            {
                // Description holds the product name, shown as the pin Label. Tag holds the DTO as
                // JSON: the pin handlers find a place by it, and decode it on tap.
                var places = data.Select(s => new PlaceModel
                {
                    Address = s.ProductName,
                    Description = s.ProductName,
                    Position = new Position(s.Latitude.ToDouble(), s.Longitude.ToDouble()),
                    IconNumber = s.CrmCategoryId,
                    Tag = s.ToJson()
                }).ToList();

                this.MyPlaces = new ObservableCollection<PlaceModel>(places);
            }
            catch (Exception ex)
            {
                this.Logging.Error(ex);
            }
        }

        private SearchMapRequestDto PrepareSearchMapRequest()
        {
            // The zoom goes out as an invariant-culture string, so 15 becomes "15" and 14.5
            // becomes "14.5" whatever the device locale; a Turkish locale would otherwise give
            // "14,5".
            var zoom = this.LastCameraPosition.Zoom;
            if (this.Filter is not null)
            {
                // With a filter, its distance, its category ids joined by ToDelimitedString with a
                // comma and its price bounds are sent along with SearchText.
                return new SearchMapRequestDto(this.LastCameraPosition.Target.Latitude, this.LastCameraPosition.Target.Longitude, zoom.ToString(CultureInfo.InvariantCulture), this.Filter.Distance, this.Filter.CatIds.ToDelimitedString(","), this.Filter.MaxPrice, this.Filter.MinPrice, SearchText);
            }

            // Without a filter, fixed defaults are sent: distance 3, no categories, maximum price
            // 999999999 and minimum 0.
            return new SearchMapRequestDto(this.LastCameraPosition.Target.Latitude, this.LastCameraPosition.Target.Longitude, zoom.ToString(CultureInfo.InvariantCulture), 3, "", 999999999, 0, SearchText);
        }

        /// <summary>
        /// Order matters: SearchText and Filter are cleared and the stored filter under
        /// CacheKey.Filter is emptied before the search runs, so PrepareSearchMapRequest builds the
        /// default request.
        /// </summary>
        private async Task ExecuteResetFilter()
        {
            this.SearchText = "";
            this.Filter = null;
            Barrel.Current.Empty(Services.Cache.CacheKey.Filter);
            this.SearchCommand?.Execute("");
        }

        /// <summary>
        /// Only records the position; nothing searches until the next SearchCommand, navigation or
        /// reset. A non-null argument that is not a CameraPosition throws InvalidCastException.
        /// </summary>
        private void ExecuteCameraMoving(object arg)
        {
            if (arg is null)
            {
                return;
            }

            LastCameraPosition = (CameraPosition)arg;
        }

        private async Task ExecuteSearchAsync(string text)
        {
            await this.Search(this.PrepareSearchMapRequest());
        }

        private async Task ExecuteInfoWindowAsync(object arg)
        {
            if (arg is null)
            {
                return;
            }

            // The argument must be a Pin. It is matched to a place by its Tag, the place's JSON,
            // which no other place shares.
            Pin pinMap = (Pin)arg;
            var tag = pinMap.Tag as string;
            var place = MyPlaces.FirstOrDefault(s => s.Tag == tag);
            if (place is null)
            {
                return;
            }

            // Decodes the place's JSON back into MapProductDto to get the id passed to
            // ProductDetailPage.
            var productInfo = place.Tag.FromJson<MapProductDto>();
            await this.NavigationService.NavigateAsync(Screens.ProductDetailPage, ("id", productInfo.Id));
        }

        /// <summary>
        /// Uses the same Tag lookup as ExecuteInfoWindowAsync, but fills Product from the decoded
        /// DTO instead of navigating. A pin with no matching place leaves Product unchanged.
        /// </summary>
        private async Task ExecuteSelectPinAsync(object arg)
        {
            if (arg is null)
            {
                return;
            }

            Pin pinMap = (Pin)arg;
            var tag = pinMap.Tag as string;
            var place = MyPlaces.FirstOrDefault(s => s.Tag == tag);
            if (place is null)
            {
                return;
            }

            var productInfo = place.Tag.FromJson<MapProductDto>();
            Product = new ProductModel
            {
                Id = productInfo.Id,
                ImageUrl = productInfo.ImageUrl,
                Name = productInfo.ProductName,
                Price = productInfo.Price
            };
        }

        /// <summary>
        /// Null is ignored; otherwise opens ProductDetailPage with the product id, as the info
        /// window does.
        /// </summary>
        private async Task ExecuteNavigateProductPageAsync(ProductModel arg)
        {
            if (arg is null)
            {
                return;
            }

            await this.NavigationService.NavigateAsync(Screens.ProductDetailPage, ("id", arg.Id));
        }

        #region -- Public events --

        public event EventHandler IsActiveChanged;

        #endregion

        #region -- Public properties --

        /// <summary>
        /// The early return skips SetProperty when the value is unchanged. On a real change,
        /// SetProperty stores the value, calls RaiseIsActiveChanged, then raises PropertyChanged.
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive == value)
                {
                    return;
                }

                this.SetProperty(ref _isActive, value, RaiseIsActiveChanged);
            }
        }

        #endregion

        #region -- Protected virtual methods --

        protected virtual void RaiseIsActiveChanged()
        {
            IsActiveChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region -- Private methods --

        private void HandleIsActiveFalse(object sender, EventArgs e)
        {
            if (IsActive)
            {
                return;
            }
        }

        private void HandleIsActiveTrue(object sender, EventArgs e)
        {
            if (IsActive == false)
            {
                return;
            }
        }

        #endregion

        #region -- Private fields --

        private bool _isActive;

        #endregion
    }
}
