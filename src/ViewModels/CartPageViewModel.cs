/*
 * Every user action (delete, quantity change, discount code, reward points toggle) is sent as a
 * cart call. ExecuteCartCallAsync then puts the call's answer in Cart and sets MainState. That
 * method also syncs the reward points box from the answer without sending another request. Without
 * a stored token the page goes straight to the error state, and LoginCommand opens the login page.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms.StateSquid;
using DalriRa.Extensions;
using DalriRa.Helpers;
using DalriRa.Logging;
using DalriRa.Models;
using DalriRa.Services.Cart.DTOs;
using DalriRa.Services.Common;
using DalriRa.Services.Dialog;

namespace DalriRa.ViewModels
{
    /// <summary>
    /// The signed-in customer's cart: its rows, discount code, reward points and totals. It loads
    /// each time the tab is shown.
    /// </summary>
    public class CartPageViewModel : ViewModelBase
    {
        #region Dependencies

        /// <summary>
        /// Source of the cart client; every command reaches the server through its CartAPI.
        /// </summary>
        private readonly IRestPoolService _restPoolService;

        #endregion

        #region Templates

        /// <summary>
        /// The last good cart answer; each successful call replaces it whole, and nothing here
        /// edits it in place.
        /// </summary>
        private CartModel _cart;
        private string _discountCode;
        /// <summary>
        /// Mirrors the server's reward points flag. ExecuteCartCallAsync writes this field
        /// directly, so updating it from an answer sends no request.
        /// </summary>
        private bool _useRewardPoints;

        #endregion

        #region Constructors

        public CartPageViewModel(INavigationService navigationService,
                                 IDialogService dialogService,
                                 IDeviceService deviceService,
                                 ILoggingService loggingService,
                                 IRestPoolService restPoolService) : base(navigationService, dialogService, deviceService, loggingService)
        {
            _restPoolService = restPoolService;
            Title = "Sepetim";
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each getter returns a new DelegateCommand, so a binding holds whichever instance it
        /// read.
        /// </summary>
        public DelegateCommand LoginCommand => new DelegateCommand(async () => await NavigationService.NavigateAsync(Screens.LoginPage));
        /// <summary>
        /// Deletes by the row's Id, not by its variant id.
        /// </summary>
        public DelegateCommand<ShoppingCartItemModel> DeleteCartCommand => new DelegateCommand<ShoppingCartItemModel>(async arg => await ExecuteCartCallAsync(_restPoolService.CartAPI.Delete(arg.Id)));
        /// <summary>
        /// Sends the row's variant with the Quantity the binding has just written, so the new count
        /// must be in place before the command runs.
        /// </summary>
        public DelegateCommand<ShoppingCartItemModel> UpdateQuantityCommand => new DelegateCommand<ShoppingCartItemModel>(async arg => await ExecuteCartCallAsync(_restPoolService.CartAPI.Update(arg.ProductVariantId, arg.Quantity)));
        public DelegateCommand ApplyDiscountCommand => new DelegateCommand(async () => await ExecuteApplyDiscountAsync());
        /// <summary>
        /// Removes the code the last answer reported as current, not the text in DiscountCode; with
        /// no cart loaded, null is passed.
        /// </summary>
        public DelegateCommand RemoveDiscountCommand => new DelegateCommand(async () => await ExecuteCartCallAsync(_restPoolService.CartAPI.RemoveDiscount(Cart?.DiscountCurrentcode)));

        #endregion

        #region Properties

        public CartModel Cart
        {
            get => _cart;
            set
            {
                // CartModel declares no Equals override, so this compares references and every new
                // model from an answer is raised.
                if (Equals(_cart, value))
                {
                    return;
                }

                SetProperty(ref _cart, value);
            }
        }

        public string DiscountCode
        {
            get => _discountCode;
            set
            {
                // Ordinal comparison: a change of letter case alone counts as a change.
                if (string.Equals(_discountCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _discountCode, value);
            }
        }

        /// <summary>
        /// Ticking or unticking the box tells the server; a loaded cart sets the box without a
        /// request.
        /// </summary>
        public bool UseRewardPoints
        {
            get => _useRewardPoints;
            set
            {
                if (_useRewardPoints == value)
                {
                    return;
                }

                SetProperty(ref _useRewardPoints, value);
                // The request is not awaited. Its answer replaces Cart and resets the flag from
                // the server's value, so a refused change puts the box back.
                _ = ExecuteCartCallAsync(_restPoolService.CartAPI.SetUserEWardPointStatus(value));
            }
        }

        #endregion

        #region Overrides

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Without a token no cart request is made; the page only switches to the error state.
            if (Settings.Token.IsNullOrEmpty())
            {
                MainState = State.Error;
                return;
            }

            // Loading is set before the await so it shows while the request runs;
            // ExecuteCartCallAsync later sets Error, Empty or None.
            MainState = State.Loading;
            await ExecuteCartCallAsync(_restPoolService.CartAPI.GetCart());
        }

        #endregion

        #region Methods

        private async Task ExecuteApplyDiscountAsync()
        {
            // A null or blank code sends nothing and shows no message.
            if (DiscountCode.IsNullOrWhiteSpace())
            {
                return;
            }

            await ExecuteCartCallAsync(_restPoolService.CartAPI.ApplyDiscount(DiscountCode));
        }

        /// <summary>
        /// Every cart call answers with the whole cart, which replaces the one shown.
        /// </summary>
        private async Task ExecuteCartCallAsync(Task<CartResponseDto> call)
        {
            // Each caller invokes the API method itself and passes the task in, so this method
            // only awaits it, through the base class's TryExecuteWithLoadingIndicatorsAsync.
            var response = await TryExecuteWithLoadingIndicatorsAsync(call);
            // On failure the old Cart stays and only MainState changes.
            if (response.IsError || response.Value.IsNullOrEmpty())
            {
                MainState = State.Error;
                return;
            }

            Cart = CartResponseDto.ToModel(response.Value);
            // Writes the field rather than UseRewardPoints, because the setter would send
            // SetUserEWardPointStatus again. For example, ticking the box sends true, the answer
            // carries true, and the field takes it with no second request.
            _useRewardPoints = Cart.UserRewardpointsDuringcheckout;
            // Raised by hand because the field write skips SetProperty; this keeps the check box
            // in step with the answer.
            RaisePropertyChanged(nameof(UseRewardPoints));
            // No rows gives the empty state, for example after the last item is deleted; otherwise
            // the normal content shows.
            MainState = Cart.ShoppingCartItems.IsNullOrEmpty() ? State.Empty : State.None;
        }

        #endregion
    }
}
