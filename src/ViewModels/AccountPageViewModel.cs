/*
 * Loads the signed-in user's name, email and coupon orders whenever the page is navigated to, and
 * exposes commands for navigation and for sharing a coupon. OnNavigatedTo first checks the stored
 * token: without one it switches the page state to Error and stops. Otherwise it awaits
 * SetUserInfo and then SetOrders in turn, and each of them sets MainState to Loading and then back
 * to None on the main thread. SetOrders passes the same order list to four builders, which each
 * keep the coupons of one status group and replace one bound collection with a new one. The
 * IActiveAware members raise IsActiveChanged when the tab's active flag changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using DalriRa.Extensions;
using DalriRa.Helpers;
using DalriRa.Logging;
using DalriRa.Models;
using DalriRa.Services.Common;
using DalriRa.Services.Dialog;

namespace DalriRa.ViewModels
{
	/// <summary>
	/// Bound to the account page, with one collection per coupon status group plus the user's name
	/// and email.
	/// </summary>
	public class AccountPageViewModel : ViewModelBase, IActiveAware
	{
		private readonly IRestPoolService _restPoolService;
		private int _selectedViewModelIndex;
		private ObservableCollection<CustomerOrderModel> _activeOrders;
		private ObservableCollection<CustomerOrderModel> _usedOrders;
		private ObservableCollection<CustomerOrderModel> _cancelledOrders;
		private ObservableCollection<CustomerOrderModel> _expiredOrders;
		private string _fullName;
		private string _email;

		/// <summary>
		/// Both handlers are subscribed here, so every change of IsActive runs them in subscription
		/// order. Setting SelectedViewModelIndex to 0 matches the field's default, so its setter
		/// returns early and raises nothing.
		/// </summary>
		public AccountPageViewModel(INavigationService navigationService, IDialogService dialogService, IDeviceService deviceService, ILoggingService loggingService, IRestPoolService restPoolService) : base(navigationService, dialogService, deviceService, loggingService)
		{
			SelectedViewModelIndex = 0;
			IsActiveChanged += HandleIsActiveTrue;
			IsActiveChanged += HandleIsActiveFalse;
			_restPoolService = restPoolService;
			Title = "Hesabım";

		}

		/// <summary>
		/// Each read of this property builds a new command instance, and the same holds for the
		/// other command properties below.
		/// </summary>
		public DelegateCommand LoginCommand
		{
			get
			{
				return new DelegateCommand(async () =>
				{
					await NavigationService.NavigateAsync(Screens.LoginPage);
				});
			}
		}

		public DelegateCommand NavigateToMainPageCommand
		{
			get
			{
				return new DelegateCommand(async () =>
				{
					await NavigationService.SelectTabAsync(Screens.MainPage);
				});
			}
		}

		/// <summary>
		/// The share text joins the header and the coupon code, so a header "Pizza" with code "X1"
		/// gives "Pizza Kupon kodu: X1". The order's Url is sent as the link.
		/// </summary>
		public DelegateCommand<CustomerOrderModel> ShareCommand
		{
			get
			{
				return new DelegateCommand<CustomerOrderModel>(async (orderModel) =>
				{
					await Share.RequestAsync(new ShareTextRequest
					{
						Uri = orderModel.Url,
						Title = "Arkadaşınla Paylaş",
						Text = $"{orderModel.Header} Kupon kodu: {orderModel.CouponCode}",
						Subject = orderModel.Header
					});
				});
			}
		}

		public DelegateCommand NavigateToSettingsCommand
		{
			get
			{
				return new DelegateCommand(async () =>
				{
					await NavigationService.NavigateAsync(Screens.SettingsPage);
				});
			}
		}


		public int SelectedViewModelIndex
		{
			get => _selectedViewModelIndex;
			set
			{
				if(_selectedViewModelIndex == value)
					return;
				SetProperty(ref _selectedViewModelIndex, value);
			}
		}

		/// <summary>
		/// The order collections are always replaced as a whole, never edited in place, so the view
		/// refreshes through PropertyChanged on the property rather than CollectionChanged.
		/// </summary>
		public ObservableCollection<CustomerOrderModel> ActiveOrders
		{
			get => _activeOrders;
			set
			{
				if(_activeOrders == value)
					return;
				SetProperty(ref _activeOrders, value);
			}
		}

		public ObservableCollection<CustomerOrderModel> UsedOrders
		{
			get => _usedOrders;
			set
			{
				if(_usedOrders == value)
					return;
				SetProperty(ref _usedOrders, value);
			}
		}
		public ObservableCollection<CustomerOrderModel> CancelledOrders
		{
			get => _cancelledOrders;
			set
			{
				if(_cancelledOrders == value)
					return;
				SetProperty(ref _cancelledOrders, value);
			}
		}

		public ObservableCollection<CustomerOrderModel> ExpiredOrders
		{
			get => _expiredOrders;
			set
			{
				if(_expiredOrders == value)
					return;
				SetProperty(ref _expiredOrders, value);
			}
		}

		public string FullName
		{
			get => _fullName;
			set
			{
				// Ordinal comparison means that strings differing only in case or culture still
				// count as a change and raise a notification.
				if(string.Equals(_fullName, value, StringComparison.Ordinal))
					return;
				SetProperty(ref _fullName, value);
			}
		}


		public string Email
		{
			get => _email;
			set
			{
				if(string.Equals(_email, value, StringComparison.Ordinal))
					return;
				SetProperty(ref _email, value);
			}
		}

		/// <summary>
		/// Runs as async void, so exceptions escaping the awaits are not returned to the navigation
		/// caller. User info is loaded fully before the orders request starts.
		/// </summary>
		public override async void OnNavigatedTo(INavigationParameters parameters)
		{
			base.OnNavigatedTo(parameters);
			if(Settings.Token.IsNullOrEmpty())
			{
				// The state change is posted to the UI thread because the bound state drives
				// visible layout.
				Device.BeginInvokeOnMainThread(() => MainState = Xamarin.Forms.StateSquid.State.Error);
				return;
			}
			await SetUserInfo();
			await SetOrders();
		}

		private async Task SetOrders()
		{
			Device.BeginInvokeOnMainThread(() => MainState = Xamarin.Forms.StateSquid.State.Loading);
			var response = await TryExecuteWithLoadingIndicatorsAsync(_restPoolService.CategoryAPI.Orders());
			Device.BeginInvokeOnMainThread(() => MainState = Xamarin.Forms.StateSquid.State.None);
			// On an error or an empty result the method returns without touching the four
			// collections, so they keep the lists from any earlier load.
			if(response.IsError)
			{
				return;
			}
			if(response.Value.IsNullOrEmpty())
			{
				return;
			}
			var data = response.Value.CustomerOrders;
			// The status ids map to groups as 1 active, 2 or 3 used, 0 cancelled and -1 expired.
			// The groups do not overlap, so each coupon lands in at most one list, and a coupon
			// with any other id appears in none.
			SetActiveOrders(data);
			SetUsedOrders(data);
			SetCancelledOrders(data);
			SetExpiredOrders(data);
		}

		private void SetActiveOrders(System.Collections.Generic.List<Services.Category.DTOs.CustomerOrderDto> data)
		{
			// An order qualifies when any of its coupons has status 1, and only those coupons are
			// listed. An order with mixed statuses therefore appears in several lists.
			data = data.Where(s => s.OrderCoupons.Contains(x => x.CouponStatusId == 1)).ToList();
			// For example, an order whose coupons have statuses 1, 1 and 2 adds two rows here and
			// one row to the used list.
			var orders = new System.Collections.Generic.List<CustomerOrderModel>();
			foreach(var item in data)
			{
				foreach(var coupon in item.OrderCoupons.Where(x => x.CouponStatusId == 1))
				{
					orders.Add(new CustomerOrderModel
					{
						CouponCode = coupon.CouponCode,
						CouponStatusId = coupon.CouponStatusId,
						CouponStatusName = coupon.CouponStatusName,
						ExpireDate = "Son Kullanma Tarihi: "+coupon.ExpireDate,
						Header = item.Product?.Header,
						ImageUrl = item.Product?.ImageUrls?.FirstOrDefault(),
						Quantity = item.Quantity,
						Url = item.Product?.Url,
						ProductId = item.Product?.Id ?? 0,
						ProductVariantId = item.ProductVariant.Id,
						ShowShareButton = true,
					});
				}
			}
			ActiveOrders = new ObservableCollection<CustomerOrderModel>(orders);
		}

		private void SetUsedOrders(System.Collections.Generic.List<Services.Category.DTOs.CustomerOrderDto> data)
		{
			// Status ids 2 and 3 both count as used and are shown together with the same "ended
			// on" text.
			data = data.Where(s => s.OrderCoupons.Contains(x => x.CouponStatusId == 2 || x.CouponStatusId == 3)).ToList();
			var orders = new System.Collections.Generic.List<CustomerOrderModel>();
			foreach(var item in data)
			{
				foreach(var coupon in item.OrderCoupons.Where(x => x.CouponStatusId == 2 || x.CouponStatusId == 3))
				{
					orders.Add(new CustomerOrderModel
					{
						CouponCode = coupon.CouponCode,
						CouponStatusId = coupon.CouponStatusId,
						CouponStatusName = coupon.CouponStatusName,
						ExpireDate = coupon.ExpireDate+" tarihinde sona erdi",
						Header = item.Product?.Header,
						ImageUrl = item.Product?.ImageUrls?.FirstOrDefault(),
						Quantity = item.Quantity,
						Url = item.Product?.Url,
						ProductId = item.Product?.Id ?? 0,
						ProductVariantId = item.ProductVariant.Id,
					});
				}
			}
			UsedOrders = new ObservableCollection<CustomerOrderModel>(orders);
		}

		private void SetCancelledOrders(System.Collections.Generic.List<Services.Category.DTOs.CustomerOrderDto> data)
		{
			// Cancelled orders give one row per order rather than per coupon. The order's cancelled
			// coupon codes are joined with spaces, for example "A1 B2".
			data = data.Where(s => s.OrderCoupons.Contains(x => x.CouponStatusId == 0)).ToList();
			var orders = new System.Collections.Generic.List<CustomerOrderModel>();
			foreach(var item in data)
			{
				orders.Add(new CustomerOrderModel
				{
					CouponCode = item.OrderCoupons.Where(x => x.CouponStatusId == 0).Select(s => s.CouponCode).ToDelimitedString(" "),
					CouponStatusId = 0,
					CouponStatusName = "İptal",
					ExpireDate = "İptal edildi.",
					ExpireDateColor = (Color)PrismApplicationBase.Current.Resources["Error"],
					Header = item.Product?.Header,
					ImageUrl = item.Product?.ImageUrls?.FirstOrDefault(),
					Quantity = item.Quantity,
					Url = item.Product?.Url,
					ProductId = item.Product?.Id ?? 0,
					ProductVariantId = item.ProductVariant.Id
				});
			}
			CancelledOrders = new ObservableCollection<CustomerOrderModel>(orders);
		}

		private void SetExpiredOrders(System.Collections.Generic.List<Services.Category.DTOs.CustomerOrderDto> data)
		{
			// Status -1 marks expired coupons. Like the active and used lists, these are listed
			// one row per coupon.
			data = data.Where(s => s.OrderCoupons.Contains(x => x.CouponStatusId == -1)).ToList();
			var orders = new System.Collections.Generic.List<CustomerOrderModel>();
			foreach(var item in data)
			{
				foreach(var coupon in item.OrderCoupons.Where(x => x.CouponStatusId == -1))
				{
					orders.Add(new CustomerOrderModel
					{
						CouponCode = coupon.CouponCode,
						CouponStatusId = coupon.CouponStatusId,
						CouponStatusName = coupon.CouponStatusName,
						ExpireDate = coupon.ExpireDate+" tarihinde sona erdi.",
						Header = item.Product?.Header,
						ImageUrl = item.Product?.ImageUrls?.FirstOrDefault(),
						Quantity = item.Quantity,
						Url = item.Product?.Url,
						ProductId = item.Product?.Id ?? 0,
						ProductVariantId = item.ProductVariant.Id
					});
				}
			}
			ExpiredOrders = new ObservableCollection<CustomerOrderModel>(orders);
		}

		/// <summary>
		/// Fills the header fields from the authentication info call and uses the same
		/// loading-state bracket as SetOrders.
		/// </summary>
		private async Task SetUserInfo()
		{
			Device.BeginInvokeOnMainThread(() => MainState = Xamarin.Forms.StateSquid.State.Loading);
			var response = await TryExecuteWithLoadingIndicatorsAsync(_restPoolService.AuthenticationAPI.Info(false));
			Device.BeginInvokeOnMainThread(() => MainState = Xamarin.Forms.StateSquid.State.None);
			if(response.IsError)
			{
				return;
			}
			if(response.Value.IsNullOrEmpty())
			{
				return;
			}
			var model = response.Value;
			// Takes only the first customer entry. The display name is whatever that customer's
			// ToString returns.
			FullName = model.Customers[0].ToString();
			Email = model.Customers[0].Email;
		}

		public event EventHandler IsActiveChanged;

		private bool _isActive;

		public bool IsActive
		{
			get { return _isActive; }
			set
			{
				if (_isActive == value)
					return;

				// SetProperty calls RaiseIsActiveChanged only after the value has actually
				// changed, and the equality check above also stops repeated assignments from
				// raising the event.
				SetProperty(ref _isActive, value, RaiseIsActiveChanged);
			}
		}

		/// <summary>
		/// Subclasses can override this to react to the change; the base version only raises
		/// IsActiveChanged with empty arguments.
		/// </summary>
		protected virtual void RaiseIsActiveChanged()
		{
			IsActiveChanged?.Invoke(this, EventArgs.Empty);
		}

		private void HandleIsActiveFalse(object sender, EventArgs e)
		{
		}

		private async void HandleIsActiveTrue(object sender, EventArgs e)
		{
		}
	}
}
