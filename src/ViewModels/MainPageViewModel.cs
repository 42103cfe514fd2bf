/*
 * Drives the main catalog screen: it loads the category tree from the category API, keeps only the
 * top-level categories of the selected city, and fills three category levels plus a product list
 * for whichever category is selected. Each Fill method fetches through
 * TryExecuteWithLoadingIndicatorsAsync. All of them except FillCityAsync replace a bound
 * collection whole, so the view updates through property-change notification. Full reloads come
 * from navigation, tab reselection and city changes, each of which goes through PrepareAllItems
 * with the city taken from Settings or just stored there. Taps on each level reload the levels
 * below it and the products.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using DalriRa.Data;
using DalriRa.Data.Entity;
using DalriRa.Events;
using DalriRa.Extensions;
using DalriRa.Helpers;
using DalriRa.Logging;
using DalriRa.Models;
using DalriRa.Services.Category.DTOs;
using DalriRa.Services.Common;
using DalriRa.Services.Dialog;
using DalriRa.Services.Firebase;
using DalriRa.Views;
using XF.Material.Forms.UI.Dialogs;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;

namespace DalriRa.ViewModels
{
    public class MainPageViewModel : ViewModelBase
    {
        readonly IRestPoolService _restPoolService;
        /// <summary>
        /// Resolved through the Xamarin.Forms DependencyService rather than the constructor. It is
        /// used only to send a "view_item_list" event with the tapped category id.
        /// </summary>
        IFirebaseAnalytics eventTracker;

        public MainPageViewModel(INavigationService navigationService,
                                 IDialogService dialogService,
                                 IDeviceService deviceService,
                                 ILoggingService loggingService,
                                 IRestPoolService restPoolService,
                                 IEventAggregator eventAggregator)
            : base(navigationService, dialogService, deviceService, loggingService)
        {
            _restPoolService = restPoolService;
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
            // ThreadOption.UIThread makes Prism deliver the event on the UI thread. The refresh it
            // starts therefore sets the bound properties from that thread.
            eventAggregator.GetEvent<TabReselectedEvent>().Subscribe(TabReselected, ThreadOption.UIThread);

        }
        /// <summary>
        /// Each of these getters builds a new DelegateCommand on every read, so no command instance
        /// or CanExecute state is kept between bindings. Every handler is awaited inside an async
        /// lambda, so an exception in it is not observed by the caller.
        /// </summary>
        public DelegateCommand<CategoryModel> OnCategoryItemTappedCommand => new DelegateCommand<CategoryModel>(async (obj) => await ExecuteOnCategoryItemTappedAsync(obj));
        public DelegateCommand<CategoryModel> OnSubCategoryItemTappedCommand => new DelegateCommand<CategoryModel>(async (obj) => await ExecuteOnSubCategoryItemTappedAsync(obj));
        public DelegateCommand<CategoryModel> OnThirdSubCategoryItemTappedCommand => new DelegateCommand<CategoryModel>(async (obj) => await ExecuteOnThirdSubCategoryItemTappedAsync(obj));
        public DelegateCommand<string> SearchCommand => new DelegateCommand<string>(async (arg) => await ExecuteSearchAsync(arg));
        public DelegateCommand<ProductModel> NavigateProductDetailCommand => new DelegateCommand<ProductModel>(async (arg) => await ExecuteNavigateProductDetailAsync(arg));
        public DelegateCommand ChangeCityCommand => new DelegateCommand(async () => await ExecuteChangeCityAsync());
        public DelegateCommand RefreshCommand => new DelegateCommand(async () => await ExecuteRefreshAsync());
        public DelegateCommand NavigateNotificationCommand => new DelegateCommand(async () => await NavigationService.NavigateAsync(Screens.NotificationPage));


        ObservableCollection<CategoryModel> _categories;
        public ObservableCollection<CategoryModel> Categories
        {
            get => _categories;
            set => SetProperty(ref _categories, value);
        }

        ObservableCollection<CategoryModel> _subCategories;
        public ObservableCollection<CategoryModel> SubCategories
        {
            get => _subCategories;
            set => SetProperty(ref _subCategories, value);
        }

        ObservableCollection<CategoryModel> _thirdsubCategories;
        public ObservableCollection<CategoryModel> ThirdSubCategories
        {
            get => _thirdsubCategories;
            set => SetProperty(ref _thirdsubCategories, value);
        }

        ObservableCollection<ProductModel> _products;
        public ObservableCollection<ProductModel> Products
        {
            get => _products;
            set => SetProperty(ref _products, value);
        }

        string _cityName;
        public string CityName
        {
            get => _cityName;
            set => SetProperty(ref _cityName, value);
        }

        string _notificationCount;
        public string NotificationCount
        {
            get => _notificationCount;
            set => SetProperty(ref _notificationCount, value);
        }

        /// <summary>
        /// SetProperty raises change notification only when the value differs. Writing 0 when the
        /// index is already 0 therefore does not notify the view.
        /// </summary>
        int _subCategoryCurrentIndex;
        public int SubCategoryCurrentIndex
        {
            get => _subCategoryCurrentIndex;
            set => SetProperty(ref _subCategoryCurrentIndex, value);
        }
        int _thirdCategoryCurrentIndex;
        public int ThirdCategoryCurrentIndex
        {
            get => _thirdCategoryCurrentIndex;
            set => SetProperty(ref _thirdCategoryCurrentIndex, value);
        }
        int _mainCategoryCurrentIndex;
        public int MainCategoryCurrentIndex
        {
            get => _mainCategoryCurrentIndex;
            set => SetProperty(ref _mainCategoryCurrentIndex, value);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            SetNotificationCount();
            // Coming back from a pushed page keeps the current selections and lists; only the
            // badge is refreshed, since SetNotificationCount runs before this return. A category
            // handed back from the notifications becomes the pending category and reloads.
            if (parameters.ContainsKey("categoryId"))
            {
                // A pending category id is stored in Settings rather than applied here.
                // PrepareAllItems reads it after the categories load and then clears it.
                Settings.CategoryId = Convert.ToInt32(parameters["categoryId"]);
            }
            else if (parameters.Any() && parameters.GetNavigationMode() is NavigationMode.Back)
            {
                return;
            }
            // The command getter always returns a new instance, so this call always starts a full
            // reload. The reload's task is not awaited here, so the product navigation below can
            // start before the lists are filled.
            RefreshCommand?.Execute();

            // A positive Settings.ProductId opens the product detail page without navigation
            // parameters. This runs after each full reload starts, not after a back navigation.
            if (Settings.ProductId > 0)
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigationService.NavigateAsync(Screens.ProductDetailPage);
                });


        }

        /// <summary>
        /// The loading state is set and cleared through BeginInvokeOnMainThread, so the calls
        /// between may run off the UI thread. The category to open is the first one in the sorted
        /// list unless Settings holds a pending id; that id is reset to 0 so only one load uses it.
        /// For example, with categories [5, 9] and Settings.CategoryId = 9, level two and the
        /// products are loaded for 9, and the next refresh falls back to 5.
        /// </summary>
        async Task PrepareAllItems()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                MainState = Xamarin.Forms.StateSquid.State.Loading;
            });
            await FillCategory(CityName);
            // If FillCategory failed or found no categories for the city, Categories keeps
            // whatever it held before, and that earlier list decides this branch.
            if (!Categories.IsNullOrEmpty())
            {
                var firstCategoryId = Categories[0].Id;
                if (Settings.CategoryId > 0)
                {
                    firstCategoryId = Settings.CategoryId;
                    Settings.CategoryId = 0;
                }
                await FillSubCategory(firstCategoryId);
                await FillProducts(firstCategoryId);
            }
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                MainState = Xamarin.Forms.StateSquid.State.None;
            });
        }

        async Task FillProducts(int categoryId)
        {
            var response = await TryExecuteWithLoadingIndicatorsAsync(_restPoolService.CategoryAPI.GetProductsByCategoryId(categoryId));
            // On an error or an empty response, Products keeps its previous contents; it is not
            // cleared.
            if (response.IsError || response.Value.IsNullOrEmpty())
            {
                return;
            }
            var data = response.Value.Products;
            if (data.IsNullOrEmpty())
            {

                return;
            }

            try
            {
                var list = data.Select(s => new ProductModel
                {
                    Id = s.Id,
                    ImageUrl = s.ImageUrls.FirstOrDefault(),
                    Name = s.Name,
                    Header = s.Header,
                    Price = s.Price,
                });

                Products = new ObservableCollection<ProductModel>(list.ToList());
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
        }

        /// <summary>
        /// The lookup does not filter by city. The matching category is searched across every
        /// navigation entry, and its children are merged from all matches. DistinctBy on Id drops a
        /// child that appears under several cities, keeping the first. On an error or no match,
        /// SubCategories keeps its earlier value.
        /// </summary>
        async Task FillSubCategory(int categoryId)
        {
            var response = await TryExecuteWithLoadingIndicatorsAsync(_restPoolService.CategoryAPI.GetCategories());
            if (response.IsError || response.Value.IsNullOrEmpty())
            {
                return;
            }
            var data = response.Value.Navigations.SelectMany(s => s.Categories).Where(s => s.Id == categoryId).ToList();
            if (data.IsNullOrEmpty())
            {

                return;
            }

            try
            {
                var list = data.SelectMany(s => s.ChildCategories).Where(s => s.ParentId == categoryId).DistinctBy(x => x.Id).Select(s => new CategoryModel
                {
                    Name = s.Name,
                    Id = s.Id,
                    ParentId = s.ParentId,
                    Color = s.Color,
                });
                SubCategories = new ObservableCollection<CategoryModel>(list.ToList());
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
        }
        /// <summary>
        /// The id here is a second-level category, found among the children of every top-level
        /// category. Unlike the level above, every failure path sets ThirdSubCategories to null, so
        /// the third row disappears instead of showing stale items.
        /// </summary>
        async Task FillThirdSubCategories(int categoryId)
        {
            var response = await TryExecuteWithLoadingIndicatorsAsync(_restPoolService.CategoryAPI.GetCategories());
            if (response.IsError || response.Value.IsNullOrEmpty())
            {
                ThirdSubCategories = null;
                return;
            }
            var data = response.Value.Navigations.SelectMany(s => s.Categories).SelectMany(s => s.ChildCategories).Where(s => s.Id == categoryId).ToList();
            if (data.IsNullOrEmpty())
            {
                ThirdSubCategories = null;
                return;
            }

            try
            {
                var list = data.SelectMany(s => s.ChildCategories).DistinctBy(x => x.Id).Select(s => new CategoryModel
                {
                    Name = s.Name,
                    Id = s.Id,
                    ParentId = s.ParentId,
                    Color = s.Color,
                });
                // The third level is only shown when it has at least two entries. A single child
                // yields null, the same as having none.
                if (list.Count() <= 1)
                {
                    ThirdSubCategories = null;
                    return;

                }
                ThirdSubCategories = new ObservableCollection<CategoryModel>(list.ToList());
            }
            catch (Exception ex)
            {
                ThirdSubCategories = null;
                Logging.Error(ex);
            }
        }
        /// <summary>
        /// Only navigation entries whose CityName equals the given name are used. City id and name
        /// for every model are copied from the first matching entry. The ChildCategories built here
        /// carry a ProductCount but no ParentId.
        /// </summary>
        async Task FillCategory(string cityName)
        {
            var response = await TryExecuteWithLoadingIndicatorsAsync(_restPoolService.CategoryAPI.GetCategories());

            if (response.IsError || response.Value.IsNullOrEmpty() || response.Value.Navigations.IsNullOrEmpty())
            {
                return;
            }

            var data = response.Value.Navigations.Where(s => s.CityName == cityName).ToList();


            if (data.IsNullOrEmpty())
            {
                return;
            }

            try
            {
                var preferences = new List<string> { cityName };
                var list = data.SelectMany(s => s.Categories).Select(s => new CategoryModel
                {
                    ChildCategories = s.ChildCategories.Select(x => new CategoryModel
                    {
                        CityId = data[0].CityId,
                        CityName = data[0].CityName,
                        ImageUrl = "https://source.unsplash.com/random/400x300",
                        Id = x.Id,
                        Name = x.Name,
                        ProductCount = x.ProductCount,
                        Color = x.Color,
                    }).ToList(),
                    ChildCategoryCount = s.ChildCategories.Count(),
                    Id = s.Id,
                    Name = s.Name,
                    CityName = data[0].CityName,
                    CityId = data[0].CityId,
                    ImageUrl = "https://source.unsplash.com/random/400x300",
                    Color = s.Color,

                });
                // The preference list holds only the city name, so a category whose Name equals
                // the city gets rank 0 and all others get Int32.MaxValue. OrderBy is stable, so
                // the others keep the API order. For example, with city "A" and categories [B, A,
                // C], the result is [A, B, C].
                var sortedList = list.OrderBy(d => { int i = preferences.IndexOf(d.Name); return i == -1 ? Int32.MaxValue : i; }).ToList();
                Categories = new ObservableCollection<CategoryModel>(sortedList);
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
        }
        /// <summary>
        /// Shows the dialog service's own loading overlay around the fetch as well. Any failure or
        /// empty response yields an empty list, which the caller treats as "nothing to choose".
        /// </summary>
        async Task<List<string>> FillCityAsync()
        {
            _dialogService.ShowLoading(AppResources.WaitMessage);

            var response = await TryExecuteWithLoadingIndicatorsAsync(_restPoolService.CategoryAPI.GetCategories());
            _dialogService.HideLoading();
            if (response.IsError || response.Value.IsNullOrEmpty() || response.Value.Navigations.IsNullOrEmpty())
            {
                return new List<string>();
            }

            var data = response.Value.Navigations.ToList();

            if (data.IsNullOrEmpty())
            {
                return new List<string>();
            }

            try
            {
                // OrderBy uses the default string comparer, so the order follows the current
                // culture. If several navigation entries share a city name, that name is listed
                // more than once.
                return data.Select(s => s.CityName).OrderBy(s => s).ToList();
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
            return new List<string>();
        }

        /// <summary>
        /// The badge text is the digit count for 1 to 9 stored notifications and the fixed text
        /// "1+" for ten or more. With none it is an empty string. The store is opened and disposed
        /// on every call.
        /// </summary>
        void SetNotificationCount()
        {
            using var notificationDb = new NotificationLiteDbService();
            var items = notificationDb.ReadAllItems();
            if (items.Count() > 0 && items.Count() < 10)
            {
                NotificationCount = items.Count().ToString();
                return;
            }
            if (items.Count() >= 10)
            {
                NotificationCount = "1+";
                return;
            }
            NotificationCount = "";
        }

        void TabReselected()
        {
            RefreshCommand?.Execute();
        }

        /// <summary>
        /// The city always comes from Settings here, so a city picked in ExecuteChangeCityAsync
        /// survives later refreshes only because that method stores it in Settings.
        /// </summary>
        private async Task ExecuteRefreshAsync()
        {
            CityName = Settings.CityName;
            await PrepareAllItems();
        }

        async Task ExecuteSearchAsync(string arg)
        {
            // An empty or null search text does nothing, so the search page is opened only with a
            // non-empty "searchText" parameter.
            if (arg.IsNullOrEmpty())
            {
                return;
            }
            await NavigationService.NavigateAsync(Screens.SearchPage,
                new NavigationParameters { { "searchText", arg } });
        }

        public async Task ExecuteOnCategoryItemTappedAsync(CategoryModel model)
        {
            if (model == null)
            {
                return;
            }
            eventTracker.SendEvent("view_item_list", new Dictionary<string, string> { { "item_category", model.Id.ToString() } });
            // The third level is cleared first because a new top-level category makes the old
            // third row meaningless. FillSubCategory never touches it, so it stays null
            // afterwards.
            ThirdSubCategories = null;
            await FillSubCategory(model.Id);
            await FillProducts(model.Id);
            if (!SubCategories.IsNullOrEmpty())
            {
                SubCategoryCurrentIndex = 0;
            }

            if (!ThirdSubCategories.IsNullOrEmpty())
            {
                ThirdCategoryCurrentIndex = 0;
            }
        }

        private async Task ExecuteOnSubCategoryItemTappedAsync(CategoryModel model)
        {
            if (model == null)
            {
                return;
            }
            eventTracker.SendEvent("view_item_list", new Dictionary<string, string> { { "item_category", model.Id.ToString() } });
            // The third level is loaded before the products, and the products are fetched for the
            // second-level id itself, not for its children.
            await FillThirdSubCategories(model.Id);
            await FillProducts(model.Id);

            if (!ThirdSubCategories.IsNullOrEmpty())
            {
                ThirdCategoryCurrentIndex = 0;
            }
        }

        private async Task ExecuteOnThirdSubCategoryItemTappedAsync(CategoryModel model)
        {
            if (model == null)
            {
                return;
            }
            eventTracker.SendEvent("view_item_list", new Dictionary<string, string> { { "item_category", model.Id.ToString() } });
            await FillProducts(model.Id);
        }

        private async Task ExecuteNavigateProductDetailAsync(ProductModel arg)
        {
            if (arg == null)
            {
                return;
            }
            // Navigation is queued onto the main thread, and this method returns before it
            // completes. The product id travels as the "id" parameter.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationService.NavigateAsync(Screens.ProductDetailPage, new NavigationParameters { { "id", arg.Id } });
            });
        }

        async Task ExecuteChangeCityAsync()
        {
            // IsBusy guards against a second city picker opening while one is loading or showing.
            // Every exit path below sets it back to false; paths inside the try also pass through
            // the finally block.
            if (IsBusy)
            {
                return;
            }


            IsBusy = true;
            var cities = await FillCityAsync();
            if (cities.IsNullOrEmpty())
            {
                IsBusy = false;
                return;
            }
            try
            {
                var index = await MaterialDialog.Instance.SelectActionAsync(title: "Şehir seçiniz", actions: cities.ToArray());
                // A negative index means the picker was dismissed without a choice. City and lists
                // are then left unchanged.
                if (index < 0)
                {
                    IsBusy = false;
                    return;
                }
                CityName = cities[index];
                // The choice is stored in Settings before reloading, so ExecuteRefreshAsync and
                // later navigations keep the new city.
                Settings.CityName = CityName;
                await PrepareAllItems();
                // After the reload, each non-empty level is scrolled back to its first item. The
                // visible selection then matches the first-category data PrepareAllItems loaded,
                // unless a pending Settings category was used.
                if (!Categories.IsNullOrEmpty())
                {
                    MainCategoryCurrentIndex = 0;
                }

                if (!SubCategories.IsNullOrEmpty())
                {
                    SubCategoryCurrentIndex = 0;
                }

                if (!ThirdSubCategories.IsNullOrEmpty())
                {
                    ThirdCategoryCurrentIndex = 0;
                }
                return;
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }


    }
}
