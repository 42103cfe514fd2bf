/*
 * Shows the notifications kept in the local notification database and lets the user act on them.
 * Each time the page is navigated to, FillNotifications rebuilds the bound Notifications
 * collection from the stored rows and copies one value out of each row's additional data. Tapping
 * an entry opens an action sheet whose options depend on the notification type. The chosen label
 * decides whether to open a product, return a category id to the previous page, copy a coupon code
 * or delete the entry. Deletions go to the database first and then to the collection.
 */
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms.StateSquid;
using DalriRa.Data;
using DalriRa.Data.Entity;
using DalriRa.Enums;
using DalriRa.Extensions;
using DalriRa.Helpers;
using DalriRa.Logging;
using DalriRa.Models;
using DalriRa.Services.Common;
using DalriRa.Services.Dialog;
using DalriRa.Services.Firebase;
using Flurl.Http;
using Prism.Services;
using DalriRa.Services.Category.DTOs;

namespace DalriRa.ViewModels
{
    public class NotificationPageViewModel : ViewModelBase
    {
        #region Private Members

        private ObservableCollection<NotificationModel> _notifications;

        #endregion

        #region Constructors

        public NotificationPageViewModel(INavigationService navigationService,
                                IDialogService dialogService, IDeviceService deviceService,
                                ILoggingService loggingService) :
                                base(navigationService, dialogService, deviceService, loggingService)
        {
            Title = "Bildirimler";
            // Created empty here so that Clear and AddRange in FillNotifications never run on a
            // null collection.
            Notifications = new ObservableCollection<NotificationModel>();
        }

        #endregion 

        #region Commands

        /// <summary>
        /// The getter builds a new command on every read, and the bound control passes the tapped
        /// NotificationModel as the argument.
        /// </summary>
        public DelegateCommand<NotificationModel> TapCommand
        {
            get
            {
                return new DelegateCommand<NotificationModel>(async arg =>
                {
                    await ExecuteTapAsync(arg);
                });
            }
        }
        public DelegateCommand DeleteAllNotificationsCommand
        {
            get
            {
                return new DelegateCommand(async () =>
                {
                    await ExecuteDeleteAllNotificationsAsync();
                });
            }
        }

        private async Task ExecuteDeleteAllNotificationsAsync()
        {
            // Declining the confirmation returns before anything is touched, so both the database
            // and the list stay as they were.
            if (!await _dialogService.ConfirmAsync("Tüm bildirimleri silmek istediğinize emin misiniz?", AppResources.AlertTitleGeneralWarning, "Sil", "Vazgeç"))
            {
                return;
            }

            using (NotificationLiteDbService db = new NotificationLiteDbService())
            {
                // The stored rows are removed before the collection is cleared, so a failure here
                // leaves the visible list unchanged.
                await db.DeleteAllAsync();
            }

            Notifications.Clear();
        }         
        #endregion

        #region Properties

        public ObservableCollection<NotificationModel> Notifications
        {
            get { return _notifications; }
            set
            {
                if (Object.Equals(Notifications, value))
                    return;

                SetProperty(ref _notifications, value);
            }
        }

        #endregion

        #region Overrides

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Runs on every navigation to this page, so rows added or removed elsewhere show up
            // when the user comes back.
            FillNotifications();
        }

        private void FillNotifications()
        {
            // Clearing first keeps a repeat navigation from duplicating entries.
            Notifications.Clear();
            using (NotificationLiteDbService db = new NotificationLiteDbService())
            {
                var items = db.ReadAllItems().ToList();

                // Models are collected in a local list and added to the bound collection in one
                // call at the end.
                List<NotificationModel> models = new List<NotificationModel>();
                foreach (var item in items)
                {
                    NotificationModel model = new NotificationModel()
                    {
                        Id = item.ID,
                        Body = item.Body,
                        SubTitle = item.SubTitle,
                        Title = item.Title,
                        Type = item.Type,
                        Date = item.Date,
                        TypeId = item.TypeId,
                    };

                    // The three checks run in order and each one overwrites Value. If a row
                    // carries several of these entries, the last match wins in the order product,
                    // category, coupon. Only the first entry of each type is used.
                    if (item.AdditionalData.Any(s => s.Type == "product"))
                    {
                        model.Value = item.AdditionalData.First(s => s.Type == "product").Value;
                    }
                    if (item.AdditionalData.Any(s => s.Type == "category"))
                    {
                        model.Value = item.AdditionalData.First(s => s.Type == "category").Value;
                    }
                    if (item.AdditionalData.Any(s => s.Type == "coupon"))
                    {
                        model.Value = item.AdditionalData.First(s => s.Type == "coupon").Value;

                        // A coupon code is also shown in the title. For a title "Hafta Sonu" and a
                        // code "ABC10", the result is "Hafta Sonu Kampanya Kodu:ABC10".
                        model.Title = model.Title + " Kampanya Kodu:" + model.Value;
                    }
                    models.Add(model);
                }

                Notifications.AddRange(models);
            }
        }

        #endregion

        #region Private Methods
        private async Task ExecuteTapAsync(NotificationModel arg)
        {

            if (arg is null)
            {
                return;
            }

            // Only the option that matches the notification type is offered, and the sheet always
            // adds its cancel and delete buttons as well.
            List<string> buttonItems = new List<string>();
            if (arg.Type == NotificationType.Product)
            {
                buttonItems.Add("Fırsatı Görüntüle");
            }
            if (arg.Type == NotificationType.Category)
            {
                buttonItems.Add("Fırsatları Görüntüle");
            }
            if (arg.Type == NotificationType.Coupon)
            {
                buttonItems.Add("Fırsat Kodunu Kopyala");
            }

            // The returned string is the label of the tapped button, so the comparisons below must
            // use exactly the same texts as the buttons above.
            var action = await _dialogService.ActionSheetAsync("İşlem", "Vazgeç", "Sil", buttons: buttonItems.ToArray());
            
            if (action == "Fırsatı Görüntüle")
            {
                // Value must parse as a 64-bit number, because the product page casts its "id"
                // parameter back to long.
                await NavigationService.NavigateAsync(Screens.ProductDetailPage, ("id", arg.Value.ToInt64()));
            }
            if (action == "Fırsatları Görüntüle")
            {
                // Goes back rather than forward and hands the category id to the previous page as
                // a string.
                await NavigationService.GoBackAsync(("categoryId", arg.Value));
            }
            if (action == "Fırsat Kodunu Kopyala")
            {
                await Clipboard.SetTextAsync(arg.Value);
                _dialogService.ShowNotification(ToastNotificationType.Info, "Fırsat kodu kopyalandı");
            }
            if (action == "Sil")
            {
                using (NotificationLiteDbService db = new NotificationLiteDbService())
                {
                    // The row is looked up again by Id, and First requires that it still exists in
                    // the database.
                    var item = db.ReadAllItems().First(s => s.ID == arg.Id);
                    await db.DeleteItemAsync(item);

                    // Removes the model from the bound list once the stored row is gone.
                    Notifications.DeleteIfExists(arg);
                }
            }

        }

        #endregion


    }
}
