/*
 * Starts the app in two phases: Prism calls RegisterTypes first, filling the container with the
 * shared HTTP client, the API and helper singletons and the page names used for navigation.
 * OnInitialized then loads the XAML, sets the cache's application id, hooks up OneSignal and opens
 * the splash page. The two OneSignal handlers share no state with the rest of the class. One
 * writes into the LiteDB notification store and the other into Settings.
 */
using System;
using System.Linq;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Flurl.Http;
using MonkeyCache.FileStore;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;
using DalriRa.Data;
using DalriRa.Data.Entity;
using DalriRa.Enums;
using DalriRa.Helpers;
using DalriRa.Logging;
using DalriRa.Services.Authentication;
using DalriRa.Services.Cart;
using DalriRa.Services.Category;
using DalriRa.Services.Common;
using DalriRa.Services.Dialog;
using DalriRa.Views;

namespace DalriRa
{
    public partial class App : PrismApplication
    {
        private const string OneSignalAppId = "dalrira-mobile";

        protected override async void OnInitialized()
        {
            InitializeComponent();
            // Set before any Barrel cache access, because MonkeyCache uses the application id to
            // place its cache files.
            Barrel.ApplicationId = nameof(DalriRa);
            StartPushNotifications();
            // This resolves only because SplashScreenPage was registered under this same name in
            // RegisterTypes.
            await NavigationService.NavigateAsync(Screens.SplashScreenPage);
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Settings.ApiAddress is read once here, so the registered client keeps the address it
            // had at registration.
            containerRegistry.RegisterInstance<IFlurlClient>(new FlurlClient(Settings.ApiAddress));
            containerRegistry.RegisterSingleton<ILoggingService, LoggingService>();
            containerRegistry.RegisterSingleton<IDialogService, DialogService>();
            containerRegistry.RegisterSingleton<IAuthenticationAPI, AuthenticationAPI>();
            containerRegistry.RegisterSingleton<ICategoryAPI, CategoryAPI>();
            containerRegistry.RegisterSingleton<ICartAPI, CartAPI>();
            containerRegistry.RegisterSingleton<IRestPoolService, RestPoolService>();

            // Each page is registered under its Screens name, and NavigateAsync calls must use
            // exactly these names.
            containerRegistry.RegisterForNavigation<NavigationPage>(Screens.NavigationPage);
            containerRegistry.RegisterForNavigation<SplashScreenPage>(Screens.SplashScreenPage);
            containerRegistry.RegisterForNavigation<MainTabbedPage>(Screens.MainTabbedPage);
            containerRegistry.RegisterForNavigation<MainPage>(Screens.MainPage);
            containerRegistry.RegisterForNavigation<NearMePage>(Screens.NearMePage);
            containerRegistry.RegisterForNavigation<CartPage>(Screens.CartPage);
            containerRegistry.RegisterForNavigation<AccountPage>(Screens.AccountPage);
            containerRegistry.RegisterForNavigation<OtherPage>(Screens.OtherPage);
            containerRegistry.RegisterForNavigation<LoginPage>(Screens.LoginPage);
            containerRegistry.RegisterForNavigation<RegisterPage>(Screens.RegisterPage);
            containerRegistry.RegisterForNavigation<ForgotPasswordPage>(Screens.ForgotPasswordPage);
            containerRegistry.RegisterForNavigation<SettingsPage>(Screens.SettingsPage);
            containerRegistry.RegisterForNavigation<SearchPage>(Screens.SearchPage);
            containerRegistry.RegisterForNavigation<ProductDetailPage>(Screens.ProductDetailPage);
            containerRegistry.RegisterForNavigation<AddToBasketPage>(Screens.AddToBasketPage);
            containerRegistry.RegisterForNavigation<PhotoGalleryPage>(Screens.PhotoGalleryPage);
            containerRegistry.RegisterForNavigation<FilterPage>(Screens.FilterPage);
            containerRegistry.RegisterForNavigation<WebPage>(Screens.WebPage);
            containerRegistry.RegisterForNavigation<NotificationPage>(Screens.NotificationPage);
        }

        /// <summary>
        /// A received notification goes to the local store; an opened one leaves its product or
        /// category for the home page to show.
        /// </summary>
        private void StartPushNotifications()
        {
            OneSignal.Current.StartInit(OneSignalAppId)
                .HandleNotificationReceived(OnNotificationReceived)
                .HandleNotificationOpened(OnNotificationOpened)
                .EndInit();
            // OneSignal reports the device's player id here, and it is kept in preferences as
            // Settings.PlayerId.
            OneSignal.Current.IdsAvailable((playerId, pushToken) => Settings.PlayerId = playerId);
        }

        private void OnNotificationReceived(OSNotification notification)
        {
            var payload = notification.payload;
            // Date is the device's local time when the notification arrived, not a time taken from
            // the payload.
            var item = new Notification
            {
                Title = payload.title,
                Body = payload.body,
                Date = DateTime.Now
            };
            // A payload without additional data gives an empty loop. Every key is stored. Each key
            // that names a NotificationType, ignoring case so that "product" gives Product, also
            // sets Type and TypeId. When several keys match, the last one wins.
            foreach (var pair in payload.additionalData ?? Enumerable.Empty<System.Collections.Generic.KeyValuePair<string, object>>())
            {
                item.AdditionalData.Add(new AdditionalData { Type = pair.Key, Value = pair.Value?.ToString() });
                if (Enum.TryParse(pair.Key, true, out NotificationType type))
                {
                    item.Type = type;
                    item.TypeId = pair.Value?.ToString();
                }
            }

            // InsertItemAsync writes synchronously before it returns, so disposing the database at
            // the end of the method comes after the write.
            using var notificationDb = new NotificationLiteDbService();
            notificationDb.InsertItemAsync(item);
        }

        private void OnNotificationOpened(OSNotificationOpenedResult result)
        {
            var data = result.notification.payload.additionalData;
            // Nothing is recorded when the opened notification has no additional data.
            if (data is null)
            {
                return;
            }

            // Convert accepts a number or a numeric string and throws on anything else. A missing
            // key leaves its setting unchanged.
            if (data.TryGetValue("product", out var productId))
            {
                Settings.ProductId = Convert.ToInt64(productId);
            }

            if (data.TryGetValue("category", out var categoryId))
            {
                Settings.CategoryId = Convert.ToInt32(categoryId);
            }
        }
    }
}
