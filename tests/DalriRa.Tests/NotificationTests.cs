/*
 * Tests the notification bell on Ana Sayfa: the unread badge, the Bildirimler list built from
 * pushed messages, each row's action dialog and delete-all, and starting the app from an opened
 * notification. Pushes go through phone.Push with a type, a value and a title. The tests compare
 * the screen with what NotificationLiteDbService holds, read through Stored. Opened notifications
 * are set at start with PhoneOptions.OpenNotification and must act once, which the tests check
 * through events and Settings.ProductId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalriRa.Data;
using DalriRa.Data.Entity;
using DalriRa.Enums;
using DalriRa.Helpers;
using DalriRa.Host;
using Xunit;

namespace DalriRa.Tests
{
    public class NotificationTests
    {
        const string Home = "[Ana Sayfa] Yakınımda";
        /// <summary>
        /// When a badge is shown, its count is the line between the bell and the city row.
        /// </summary>
        const string Bell = "[ikon F009A]";
        const string DeleteAll = "喝";

        /// <summary>
        /// Waits for products so the pushes arrive after Ana Sayfa has loaded, then pushes one of
        /// each type: product, category and coupon.
        /// </summary>
        static Phone StartWithThreePushes()
        {
            var phone = Phone.Start();
            phone.WaitUntil(s => s.Contains(Home) && s.Contains("- Sultanahmet"));
            phone.Push("product", "2", "Kahvaltı fırsatı");
            phone.Push("category", "1500", "Tatil fırsatları");
            phone.Push("coupon", "INDIRIM10", "İndirim");
            return phone;
        }

        /// <summary>
        /// Opens the store inside phone.Run and disposes it with using. ToList copies the rows into
        /// a list before disposal.
        /// </summary>
        static List<Notification> Stored(Phone phone) => phone.Run(() =>
        {
            using var db = new NotificationLiteDbService();
            return db.ReadAllItems().ToList();
        });

        /// <summary>
        /// Leaving for Hesabım and coming back shows Ana Sayfa again, which is what these tests
        /// need to see the badge change.
        /// </summary>
        static void ShowHomeAgain(Phone phone)
        {
            phone.Tap("Hesabım");
            phone.Tap("Ana Sayfa");
        }

        [Fact]
        public void BadgeIsHiddenWithoutNotificationsThenShowsTheCountAndOnePlusFromTen()
        {
            using var phone = StartWithThreePushes();
            // Right after the pushes the bell still has no count line, because pushes alone do not
            // update the shown badge.
            Assert.Contains(Bell + "\n- İstanbul", phone.Screen());
            ShowHomeAgain(phone);
            phone.WaitUntil(s => s.Contains(Home) && s.Contains(Bell + "\n3\n- İstanbul"));
            for (var i = 0; i < 7; i++)
                phone.Push("product", "1", "Fırsat " + i);
            ShowHomeAgain(phone);
            // 3 + 7 makes ten notifications, which the badge shows as 1+ rather than 10.
            phone.WaitUntil(s => s.Contains(Home) && s.Contains(Bell + "\n1+\n- İstanbul"));
        }

        [Fact]
        public void BellListsStoredNotificationsWithBodyDateAndCouponCode()
        {
            using var phone = StartWithThreePushes();
            phone.Tap(Bell);
            // Rows show the date as dd/MM/yyyy in local time.
            var today = DateTime.Now.ToString("dd/MM/yyyy");
            phone.WaitUntil(s => s.StartsWith("Bildirimler") && s.Contains(
                $"- Kahvaltı fırsatı | Yeni fırsat | {today}\n- Tatil fırsatları | Yeni fırsat | {today}\n- İndirim Kampanya Kodu:INDIRIM10 | Yeni fırsat | {today}"));
            var stored = Stored(phone);
            Assert.Equal(new[] { NotificationType.Product, NotificationType.Category, NotificationType.Coupon }, stored.Select(n => n.Type));
            // Rows are stored in push order, each with one AdditionalData entry holding the push
            // type and value.
            Assert.Equal(new[] { "product=2", "category=1500", "coupon=INDIRIM10" }, stored.Select(n => n.AdditionalData.Single()).Select(d => d.Type + "=" + d.Value));
        }

        [Fact]
        public void RowActionsOpenTheDealCopyTheCodeDeleteAndShowTheCategoryOnHome()
        {
            using var phone = StartWithThreePushes();
            phone.Tap(Bell);
            phone.Tap("Kahvaltı fırsatı");
            phone.WaitUntil(s => s.Contains("┌ İşlem\n│ 1. Fırsatı Görüntüle\n│ 2. Sil\n│ 3. Vazgeç"));
            phone.Answer("Fırsatı Görüntüle");
            phone.WaitUntil(s => s.StartsWith("Karaköy'de Serpme Kahvaltı") && s.Contains("< Satın Al >"));
            phone.Back();

            phone.Tap("İndirim Kampanya Kodu:INDIRIM10");
            phone.Answer("Fırsat Kodunu Kopyala");
            // Copying shows a toast and puts the code on the clipboard, recorded in Opened as
            // Pano: followed by the code.
            phone.WaitUntil(_ => phone.Toasts.Contains("Fırsat kodu kopyalandı"));
            Assert.Contains("Pano: INDIRIM10", phone.Opened);

            phone.Tap("Kahvaltı fırsatı");
            phone.Answer("Vazgeç");
            phone.WaitUntil(s => phone.Dialog == null && s.Contains("- Kahvaltı fırsatı"));
            // Vazgeç closes the dialog and keeps all three stored rows.
            Assert.Equal(3, Stored(phone).Count);

            phone.Tap("İndirim Kampanya Kodu:INDIRIM10");
            phone.Answer("Sil");
            phone.WaitUntil(s => s.StartsWith("Bildirimler") && !s.Contains("İndirim") && s.Contains("- Tatil fırsatları"));
            // Sil removes the row from both the screen and the store, leaving the others in their
            // order.
            Assert.Equal(new[] { "Kahvaltı fırsatı", "Tatil fırsatları" }, Stored(phone).Select(n => n.Title));

            phone.Tap("Tatil fırsatları");
            // On a category row, the view choice is labelled Fırsatları Görüntüle.
            phone.Answer("Fırsatları Görüntüle");
            // Ana Sayfa shows the category handed back, and the badge counts what is left.
            phone.WaitUntil(s => s.Contains(Home) && s.Contains(Bell + "\n2\n- İstanbul\n- Tatil\n- Ürün\n- Yurt İçi Otel\n- Yurt Dışı Turlar\n- Şile"));
        }

        [Fact]
        public void DeleteAllAsksThenEmptiesTheListAndTheStore()
        {
            using var phone = StartWithThreePushes();
            phone.Tap(Bell);
            phone.Tap(DeleteAll);
            phone.WaitUntil(s => s.Contains("│ Tüm bildirimleri silmek istediğinize emin misiniz?"));
            phone.Answer("Vazgeç");
            phone.WaitUntil(s => phone.Dialog == null && s.Contains("- İndirim"));
            // Cancelling the confirmation deletes nothing.
            Assert.Equal(3, Stored(phone).Count);

            phone.Tap(DeleteAll);
            phone.Answer("Sil");
            phone.WaitUntil(s => phone.Dialog == null && s.StartsWith("Bildirimler") && !s.Contains("fırsat"));
            // Confirming empties both the list and the store.
            Assert.Empty(Stored(phone));
        }

        [Fact]
        public void OpenedProductNotificationOpensItsDetailOnceOverHome()
        {
            // Starts as if opened from a product notification for deal 2, whose detail opens above
            // Ana Sayfa.
            using var phone = Phone.Start(new PhoneOptions { OpenNotification = ("product", "2") });
            phone.WaitUntil(s => s.StartsWith("Karaköy'de Serpme Kahvaltı") && s.Contains("< Satın Al >"));
            phone.Back();
            phone.WaitUntil(s => s.Contains(Home) && s.Contains("- Sultanahmet"));
            ShowHomeAgain(phone);
            phone.WaitUntil(s => s.Contains(Home) && s.Contains("- Sultanahmet"));
            // Going back and showing Ana Sayfa again do not reopen it. There is a single view_item
            // event, and ProductId is reset to 0.
            Assert.Single(phone.Events, "view_item item_id=2");
            Assert.Equal(0, phone.Run(() => Settings.ProductId));
        }

        [Fact]
        public void OpenedCategoryNotificationStartsOnThatCategoryOnce()
        {
            // Starts on category 1500 (Tatil) with its children shown.
            using var phone = Phone.Start(new PhoneOptions { OpenNotification = ("category", "1500") });
            phone.WaitUntil(s => s.Contains(Home) && s.Contains("- Ürün\n- Yurt İçi Otel\n- Yurt Dışı Turlar\n- Şile"));
            phone.Tap("Ana Sayfa");
            // Tapping Ana Sayfa reloads the first category, so the opened category is applied only
            // once.
            phone.WaitUntil(s => s.Contains("- Ürün\n- Yeme-İçme") && s.Contains("- Sultanahmet"));
        }
    }
}
