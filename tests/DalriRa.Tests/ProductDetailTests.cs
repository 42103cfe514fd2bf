/*
 * Covers the product detail page: its text, tabs and map pin, the empty and error states, the
 * share, call and site actions, and the photo gallery with its zoomable preview. OpenProduct and
 * Top are internal, so other test classes in the assembly can use them. Top reads the live page
 * tree, so the tests call it inside phone.Run.
 */
using System.Linq;
using DalriRa.Controls;
using DalriRa.Host;
using DalriRa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace DalriRa.Tests
{
    public class ProductDetailTests
    {
        const string Dinner = "Sultanahmet'te Osmanlı Mutfağı Akşam Yemeği";

        // Starts the phone and opens the product's row on Ana Sayfa.
        internal static Phone OpenProduct(string name)
        {
            var phone = Phone.Start();
            phone.WaitUntil(s => s.Contains(name));
            phone.Tap(name);
            // Satın Al shows the detail page has drawn.
            phone.WaitUntil(s => s.Contains("Satın Al"));
            return phone;
        }

        // The page on top: the last modal or the main page, inside its NavigationPage.
        internal static Page Top()
        {
            var main = Application.Current.MainPage;
            // With no modal open, LastOrDefault is null and the main page is used.
            var page = main.Navigation.ModalStack.LastOrDefault() ?? main;
            // Unwraps a NavigationPage to its current page, so FindByName and BindingContext reach
            // the visible content page.
            return page is NavigationPage navigation ? navigation.CurrentPage : page;
        }

        [Fact]
        public void ProductRowShowsDetailTabsAndMapPin()
        {
            using var phone = OpenProduct(Dinner);
            var screen = phone.Screen();
            // The header shows the name shortened with an ellipsis.
            Assert.StartsWith("Sultanahmet'te Osmanlı Mutfağı...", screen);
            Assert.Contains("akşam yemeği menüsü 300 TL yerine 149,90 TL", screen);
            Assert.Contains("50 adet satıldı", screen);
            Assert.Contains("149.90", screen);
            Assert.Contains("Mercimek çorbası Hünkâr beğendi", screen);
            Assert.Contains("view_item item_id=1", phone.Events);

            phone.Tap("Nasıl Kullanılır");
            // The usage tab replaces the description, so the Hünkâr line is gone.
            phone.WaitUntil(s => s.Contains("Rezervasyon zorunludur.") && !s.Contains("Hünkâr"));
            phone.Tap("Konum");
            phone.WaitUntil(s => s.Contains($"[pin*] {Dinner} - Lezzet-i Sultan Restoran Alemdar Mah."));
            var (pins, target) = phone.Run(() =>
            {
                var map = Top().FindByName<Map>("TheMap");
                return (map.Pins.Count, map.CameraPosition.Target);
            });
            Assert.Equal(1, pins);
            // The Konum tab has one selected pin labelled with name and address, and the camera
            // centres on the deal's coordinates.
            Assert.Equal((41.0082, 28.9784), (target.Latitude, target.Longitude));
        }

        [Fact]
        public void ProductTheServerDoesNotKnowShowsEmptyAndBackReturnsHome()
        {
            // The server does not know deal 9999; opening it from a notification still logs
            // view_item.
            using var phone = Phone.Start(new PhoneOptions { OpenNotification = ("product", "9999") });
            phone.WaitUntil(s => s.Contains("Aradığınız fırsat bulunamadı."));
            Assert.Contains("view_item item_id=9999", phone.Events);
            phone.Tap("[ikon F141]");
            phone.WaitUntil(s => s.StartsWith("Ana Sayfa") && s.Contains(Dinner));
            // The notification's product is opened once only.
            Assert.Equal(0, phone.Run(() => Helpers.Settings.ProductId));
        }

        [Fact]
        public void ServerErrorShowsError()
        {
            using var phone = Phone.Start(new PhoneOptions { ApiUrl = "http://127.0.0.1:9/", OpenNotification = ("product", "1") });
            phone.WaitUntil(s => s.Contains("Fırsatı size getirirken bir hata oluştu"), 20000);
        }

        [Fact]
        public void ShareCallAndRedirectOpenOnTheDevice()
        {
            using var phone = OpenProduct(Dinner);
            // This deal has no Hemen Ara button, so the call goes through the menu behind the
            // icon.
            Assert.DoesNotContain("Hemen Ara", phone.Screen());
            phone.Tap("[ikon F497]");
            phone.Tap("Çağrı Merkezini Ara");
            phone.WaitUntil(_ => phone.Opened.Contains("Ara: 08505550000"));
            // The share is recorded with the shortened name, an empty middle part and the deal's
            // web address.
            Assert.Contains("Paylaş: Sultanahmet'te Osmanlı Mutfağı... |  | https://www.dalrira.example/firsat/sultanahmette-osmanli-mutfagi-aksam-yemegi-1", phone.Opened);

            phone.Back();
            phone.Tap("Karaköy'de Serpme Kahvaltı");
            phone.Tap("Hemen Ara");
            // A deal with its own number is called directly with Hemen Ara.
            phone.WaitUntil(_ => phone.Opened.Contains("Ara: 02125552020"));

            phone.Back();
            phone.Tap("Eminönü'nden Boğaz Tekne Turu");
            phone.Tap("Siteye Git");
            // Siteye Git opens the deal's address in the device browser.
            phone.WaitUntil(_ => phone.Opened.Contains("Tarayıcı: https://www.dalrira.example/rezervasyon/bogaz-turu"));
        }

        [Fact]
        public void PhotoCountOpensGalleryAndPhotoOpensZoomablePreview()
        {
            using var phone = OpenProduct(Dinner);
            phone.Tap("2 Fotoğraf");
            phone.WaitUntil(s => s.StartsWith("Fotoğraf Galerisi"));
            Assert.Equal(new[] { "https://picsum.photos/seed/dalrira-1a/600/400", "https://picsum.photos/seed/dalrira-1b/600/400" },
                phone.Run(() => ((PhotoGalleryPageViewModel)Top().BindingContext).Photos.ToArray()));

            phone.Tap("[resim]");
            phone.WaitUntil(s => s.StartsWith("[resim]\n[ikon F057]"));
            // Reads the live Scale each time the wait polls.
            double Scale() => phone.Run(() => Top().FindByName<ZoomImage>("TheImage").Scale);
            phone.DoubleTap("[resim]");
            // A double tap zooms to 2, and a second one returns to 1.
            phone.WaitUntil(_ => Scale() == 2);
            phone.DoubleTap("[resim]");
            phone.WaitUntil(_ => Scale() == 1);
            phone.Tap("[ikon F057]");
            phone.WaitUntil(s => s.StartsWith("Fotoğraf Galerisi"));

            // The detail's own photos open the preview too.
            phone.Tap("[ikon F141]");
            phone.Tap("[resim]");
            phone.WaitUntil(s => s.StartsWith("[resim]\n[ikon F057]"));
            phone.Tap("[ikon F057]");
            // Closing the preview opened from the detail returns to the detail.
            phone.WaitUntil(s => s.Contains("Satın Al"));
        }
    }
}
