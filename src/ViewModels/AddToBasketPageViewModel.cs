/*
 * Lets the user pick exactly one variant of a product received through navigation, set a quantity
 * and add it to the cart through the cart API. Initialize fills Product, Title and ProductVariants
 * from the "product" parameter, and AddToBasketCommand later reads the IsChecked flags on those
 * variants together with OrderCount. If Settings.Token is empty, the user is sent to the login
 * page instead of the API being called. After a successful add, an analytics event is sent and a
 * two-choice dialog picks between the cart tab and the navigation root.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using DalriRa.Enums;
using DalriRa.Extensions;
using DalriRa.Helpers;
using DalriRa.Logging;
using DalriRa.Services;
using DalriRa.Services.Cart.DTOs;
using DalriRa.Services.Category.DTOs;
using DalriRa.Services.Common;
using DalriRa.Services.Dialog;
using DalriRa.Services.Firebase;

namespace DalriRa.ViewModels
{
    public class AddToBasketPageViewModel : ViewModelBase
    {
        private readonly IRestPoolService _restPoolService;
        /// <summary>
        /// Resolved through the Xamarin.Forms DependencyService in the constructor, not injected,
        /// and used only after a successful cart add.
        /// </summary>
        IFirebaseAnalytics eventTracker;
        public AddToBasketPageViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            IDeviceService deviceService,
            ILoggingService loggingService,
            IRestPoolService restPoolService
        )
            : base(navigationService, dialogService, deviceService, loggingService)
        {
            _restPoolService = restPoolService;
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
            // Default quantity; the view may change it through binding, and the cart call sends
            // whatever value it holds at that moment.
            OrderCount = 1;
        }

        #region Commands

        /// <summary>
        /// Each read of the property builds a new command; the argument's Name goes through
        /// Truncate(30) for the share title and its Url is shared as the link.
        /// </summary>
        public DelegateCommand<ProductDetailDto> ShareCommand
        {
            get
            {
                return new DelegateCommand<ProductDetailDto>(async (arg) =>
                {
                    await Share.RequestAsync(new ShareTextRequest
                    {
                        Title = arg.Name.Truncate(30),
                        Uri = arg.Url
                    });
                });
            }
        }

        public DelegateCommand AddToBasketCommand
        {
            get
            {
                return new DelegateCommand(async () =>
                {

                    await ExecuteAddToBasketAsync();
                });
            }
        }

        #endregion

        #region Properties

        private ProductDetailDto _product;
        public ProductDetailDto Product
        {
            get => _product;
            set
            {
                // Returning early on an equal value means no property-change notification is
                // raised for an unchanged value; every setter in this class follows the same
                // pattern.
                if (Equals(_product, value))
                {
                    return;
                }

                SetProperty(ref _product, value);
            }
        }


        private ProductVariantDto _selectedProductVariant;
        public ProductVariantDto SelectedProductVariant
        {
            get => _selectedProductVariant;
            set
            {
                if (Equals(_selectedProductVariant, value))
                {
                    return;
                }

                SetProperty(ref _selectedProductVariant, value);
            }
        }

        private ObservableCollection<ProductVariantDto> _productVariants;
        public ObservableCollection<ProductVariantDto> ProductVariants
        {
            get => _productVariants;
            set
            {
                if (Equals(ProductVariants, value))
                {
                    return;
                }

                SetProperty(ref _productVariants, value);
            }
        }

        private int _orderCount;
        public int OrderCount
        {
            get => _orderCount;
            set
            {
                if (_orderCount == value)
                {
                    return;
                }

                SetProperty(ref _orderCount, value);
            }
        }

        #endregion

        #region Overrides

        public override void Initialize(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("product"))
            {
                // The cast throws if the parameter holds another type; the variants are copied
                // into an ObservableCollection so the view can bind to them.
                var product = (ProductDetailDto)parameters["product"];

                Product = product;
                Title = Product.Name.Truncate(30);
                ProductVariants = new ObservableCollection<ProductVariantDto>(product.ProductVariants);
            }
        }

        #endregion

        #region Private Methods

        private async Task ExecuteAddToBasketAsync()
        {
            // The checks run in order: none checked shows one warning, more than one checked shows
            // another, e.g. two of three variants checked stops at the second check with no API
            // call.
            if (!ProductVariants.Any(s => s.IsChecked))
            {
                await _dialogService.ShowAlertAsync("Lütfen ürün seçiniz", AppResources.AlertTitleGeneralWarning,
                    AppResources.AlertOK);
                return;
            }

            if (ProductVariants.Count(s => s.IsChecked) > 1)
            {
                await _dialogService.ShowAlertAsync("Sepete sadece bir ürün eklenebilir", AppResources.AlertTitleGeneralWarning,
                    AppResources.AlertOK);
                return;
            }

            // After both checks exactly one variant is checked, so FirstOrDefault returns it; the
            // null test only guards an empty result.
            SelectedProductVariant = this.ProductVariants.FirstOrDefault(s => s.IsChecked);

            if (SelectedProductVariant == null)
            {
                return;
            }

            // With no stored token the method stops after navigating, so the user has to run the
            // command again after logging in.
            if (string.IsNullOrEmpty(Settings.Token))
            {
                await NavigationService.NavigateAsync(Screens.LoginPage, null, true).ConfigureAwait(false);
                return;
            }

            // Sends the variant Id and OrderCount; the wrapper returns a result whose IsError
            // selects the failure alert below.
            var result = await this.TryExecuteWithLoadingIndicatorsAsync(_restPoolService.CartAPI.Add(SelectedProductVariant.Id, OrderCount));

            if (result.IsError)
            {
                await _dialogService.ShowAlertAsync("Ürünü sepete eklerken hata oluştu. Lütfen daha sonra tekrar deneyiniz.", AppResources.AlertTitleGeneralWarning,
                    AppResources.AlertOK).ConfigureAwait(false);

                return;
            }
            // Quantity, variant name, id and price are all sent as strings, and the currency is
            // fixed to TRY.
            eventTracker.SendEvent("add_to_cart", new System.Collections.Generic.Dictionary<string, string> { { "quantity", OrderCount.ToString() }, { "item_name", SelectedProductVariant.Name }, { "item_id", SelectedProductVariant.Id.ToString() }, { "price", SelectedProductVariant.Price.ToString() }, { "currency", "TRY" } });

            // True means the first button was chosen: navigation goes one level up ("../") and
            // opens MainTabbedPage with CartPage as the selected tab, while the other button
            // returns to the navigation root.
            var addToBasketSelectToPage = await _dialogService.ConfirmAsync("Şimdi ne yapmak istersiniz?", "Sepete Eklendi", "Sepetime git",
                "Ana sayfaya dön", null);

            if (addToBasketSelectToPage)
            {
                await NavigationService.NavigateAsync($"../{Screens.MainTabbedPage}?selectedTab={Screens.CartPage}");
            }
            else
            {
                await NavigationService.GoBackToRootAsync();
            }
        }

        #endregion
    }
}
