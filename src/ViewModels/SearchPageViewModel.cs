/*
 * Shows product search results for a term handed in through navigation. OnNavigatedTo stores the
 * searchText parameter and runs the search command. The search moves MainState from Loading to
 * Error, Empty or None, and each of those changes is posted to the main thread. Results are mapped
 * into ProductModel items, counted into a summary line and published as a new Products collection,
 * after which an analytics event is sent. Tapping a product opens its detail page by id.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Plugin.ValidationRules;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.StateSquid;
using DalriRa.Extensions;
using DalriRa.Logging;
using DalriRa.Models;
using DalriRa.Services.Common;
using DalriRa.Services.Dialog;
using DalriRa.Services.Firebase;

namespace DalriRa.ViewModels
{
    public class SearchPageViewModel : ViewModelBase
    {
        #region Dependencies

        private readonly IRestPoolService _restPoolService;
        /// <summary>
        /// Fetched from the Xamarin.Forms DependencyService and used only for the search results
        /// event.
        /// </summary>
        private IFirebaseAnalytics eventTracker;

        #endregion

        #region Constructors
        public SearchPageViewModel(INavigationService navigationService,
                              IDialogService dialogService,
                              IDeviceService deviceService,
                              ILoggingService loggingService,
                              IRestPoolService restPoolService) : base(navigationService, dialogService, deviceService, loggingService)
        {
            _restPoolService = restPoolService;
            eventTracker = Xamarin.Forms.DependencyService.Get<IFirebaseAnalytics>();

            // The title is fixed and does not include the search term.
            Title = "Arama Sonucu";
        }
        #endregion

        #region Commands
        public DelegateCommand<ProductModel> NavigateProductDetailCommand => new DelegateCommand<ProductModel>(async arg => await ExecuteNavigateProductDetailAsync(arg));
        public DelegateCommand SearchCommand => new DelegateCommand(async () => await ExecuteSearchAsync());
        #endregion

        #region Templates

        string _searchText;

        #endregion

        #region Properties

        /// <summary>
        /// Private, so the view cannot bind to it; it is set only from the navigation parameter and
        /// read by the search.
        /// </summary>
        private string SearchText
        {
            get => _searchText;
            set
            {
                if (string.Equals(_searchText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _searchText = value;

                // Raises the change notification directly rather than through SetProperty, once
                // the ordinal equality check above has passed.
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ProductModel> _products;
        /// <summary>
        /// After each non-empty search the whole collection is replaced rather than edited in
        /// place, so the view sees one property change per result set.
        /// </summary>
        public ObservableCollection<ProductModel> Products
        {
            get => _products;
            set
            {
                if (object.Equals(Products, value))
                {
                    return;
                }

                SetProperty(ref _products, value);
            }
        }

        private string _productCountText;
        public string ProductCountText
        {
            get => _productCountText;
            set
            {
                if (string.Equals(_productCountText, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _productCountText, value);
            }
        }

        #endregion

        #region Events

        #endregion

        #region Methods

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without a searchText parameter nothing runs and the page keeps its current state.
            // The value is cast to string, so a parameter of another type throws here.
            if (parameters.ContainsKey("searchText"))
            {
                SearchText = (string)parameters["searchText"];

                SearchCommand?.Execute();
            }
        }

        /// <summary>
        /// Ignores a null item; otherwise it navigates to the detail page and passes the product Id
        /// under the key id.
        /// </summary>
        private async Task ExecuteNavigateProductDetailAsync(ProductModel arg)
        {
            if (arg == null)
            {
                return;
            }

            await NavigationService.NavigateAsync(Screens.ProductDetailPage,
                                            ("id", arg.Id));
        }

        /// <summary>
        /// The state starts at Loading. It becomes Error when the API call reports an error or the
        /// mapping throws, Empty when no products come back, and None once results are shown. Every
        /// MainState write is posted to the main thread.
        /// </summary>
        private async Task ExecuteSearchAsync()
        {
            Device.BeginInvokeOnMainThread(() => { MainState = State.Loading; });

            var productResult = await this.TryExecuteWithLoadingIndicatorsAsync(_restPoolService.CategoryAPI.SearchProduct(SearchText));
            if (productResult.IsError)
            {
                Device.BeginInvokeOnMainThread(() => { MainState = State.Error; });
                return;
            }

            try
            {
                // Each API product becomes a ProductModel with its first image URL, or a null URL
                // when the list is null or empty.
                var tempProducts = productResult.Value.Products.Select(s => new ProductModel()
                {
                    Id = s.Id,
                    ImageUrl = s.ImageUrls?.FirstOrDefault(),
                    Name = s.Name,
                    Price = s.Price
                }).ToList();

                // On an empty result, Products and ProductCountText keep the values from the
                // previous search; only the state changes to Empty.
                if (!tempProducts.Any())
                {
                    Device.BeginInvokeOnMainThread(() => { MainState = State.Empty; });
                    return;
                }

                // Example: three matches give a summary line with 3 as the count.
                ProductCountText = $"Toplam {tempProducts.Count()} adet fırsat bulundu.";
                Products = new ObservableCollection<ProductModel>(tempProducts);
                Device.BeginInvokeOnMainThread(() => { MainState = State.None; });

                // The event is sent only after results are published, and it carries the raw
                // search term.
                eventTracker.SendEvent("view_search_results",
                                                new System.Collections.Generic.Dictionary<string, string>
                                                {
                                                    { "search_term", SearchText }
                                                });
            }
            catch (System.Exception ex)
            {
                // Any exception while mapping or publishing is logged and shown as the error
                // state, so it does not escape the command.
                Logging.Error(ex);
                Device.BeginInvokeOnMainThread(() => { MainState = State.Error; });
            }
        }
        #endregion
    }
}
