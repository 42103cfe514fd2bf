/*
 * Checks the Yakınımda map tab: pins from searches around the camera or the device's fix, the
 * search term, the filter page and its kept choices, the pin preview card, and what a failed
 * search leaves behind. Pins are counted from the screen text, where each pin is a line starting
 * with "[pin] ", or "[pin*] " when selected. Tests move the camera by calling the map control
 * inside phone.Run and then tap Button, so each search runs around the camera's current centre.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DalriRa.Api;
using DalriRa.Host;
using DalriRa.Views;
using FFImageLoading.Forms;
using Flurl.Http;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace DalriRa.Tests
{
    public class NearMeTests
    {
        /// <summary>
        /// Label of the area-search button. Tests also use its presence to tell that no pin preview
        /// is open, since the preview replaces it.
        /// </summary>
        const string Button = "Bu Alandaki Fırsatları Görüntüle";

        /// <summary>
        /// Multiline makes ^ match at each line start, so only lines beginning with a pin tag
        /// count. For "[pin] A\n[pin*] B\nx [pin] C" it returns 2.
        /// </summary>
        static int Pins(string screen) => Regex.Matches(screen, @"^\[pin\*?\] ", RegexOptions.Multiline).Count;

        /// <summary>
        /// Walks from the app's NavigationPage to the root TabbedPage and picks its one NearMePage
        /// tab. Single throws if there are none or several, and the walk runs inside phone.Run.
        /// </summary>
        static NearMePage Page(Phone phone) => phone.Run(() =>
            ((TabbedPage)((NavigationPage)Application.Current.MainPage).RootPage).Children.OfType<NearMePage>().Single());

        // What a finger's pan of the map does: the camera moves to the point.
        static void Pan(Phone phone, double latitude, double longitude) => phone.Run(() =>
            Page(phone).FindByName<Map>("TheMap").MoveToRegion(MapSpan.FromCenterAndRadius(new Position(latitude, longitude), Distance.FromKilometers(3))));

        /// <summary>
        /// Waits for the tab bar, switches to Yakınımda, and returns the first screen that already
        /// has pins, so callers start after the first search has drawn.
        /// </summary>
        static string OpenMap(Phone phone)
        {
            phone.WaitUntil(s => s.Contains("[Ana Sayfa]"));
            phone.Tap("Yakınımda");
            return phone.WaitUntil(s => s.Contains("[Yakınımda]") && Pins(s) > 0);
        }

        [Fact]
        public void MapSearchesAroundTheCameraWithTheTermAndClearsPinsInAnEmptyArea()
        {
            using var phone = Phone.Start();
            var screen = OpenMap(phone);
            // Eight deals lie within 3 km of the default point; the headphones (5 km) do not.
            Assert.Equal(8, Pins(screen));
            Assert.Contains("[pin] Döküm Tava Seti", screen);
            Assert.DoesNotContain("Kablosuz", screen);

            phone.Type("TheSearchEntry", "kahve");
            phone.Enter("TheSearchEntry");
            // The term narrows the search around the same point to a single pin.
            phone.WaitUntil(s => Pins(s) == 1 && s.Contains("[pin] Galata'da Kahve ve Tatlı Keyfi"));

            // Clearing the term first lets the next search return every deal there. The five pins
            // match an unfiltered first search at that same fix.
            phone.Type("TheSearchEntry", "");
            Pan(phone, 39.92, 32.85);
            phone.Tap(Button);
            phone.WaitUntil(s => Pins(s) == 5 && s.Contains("[pin] Kızılay'da Izgara Menü"));

            Pan(phone, 42.5, 31.0);
            phone.Tap(Button);
            // A search where no deals lie still completes, and it clears the old pins rather than
            // keeping them.
            Assert.True(phone.WaitSettled());
            Assert.Equal(0, Pins(phone.WaitUntil(s => s.Contains(Button))));
        }

        [Fact]
        public void PinPreviewOpensTheDetailAsDoesTheSelectedPinAndAMapTapClearsIt()
        {
            using var phone = Phone.Start();
            OpenMap(phone);
            // Tapping a pin's name selects it: the line gains * and a preview with the price (₺)
            // takes the button's place.
            phone.Tap("Galata'da Kahve ve Tatlı Keyfi");
            var screen = phone.WaitUntil(s => s.Contains("[pin*] Galata'da") && s.Contains("₺"));
            Assert.Contains("Galata'da Kahve ve Tatlı Keyfi\n34", screen);
            Assert.DoesNotContain(Button, screen);
            // Reads the preview's CachedImage source to check that it loads that deal's photo
            // address.
            var image = phone.Run(() => ((UriImageSource)Page(phone).FindByName<CachedImage>("photoImage").Source).Uri.AbsoluteUri);
            Assert.Equal("https://picsum.photos/seed/dalrira-3a/600/400", image);

            // Tapping the preview, here at its price text, opens the deal's detail.
            phone.Tap("₺");
            phone.WaitUntil(s => s.StartsWith("Galata'da Kahve ve Tatlı Keyfi") && s.Contains("Satın Al"));
            phone.Back();
            // Coming back clears the preview and searches again.
            phone.WaitUntil(s => s.Contains("[Yakınımda]") && s.Contains(Button) && Pins(s) == 8);

            // The first tap on an unselected pin only selects it, and a second tap on the selected
            // pin opens the detail.
            phone.Tap("Karaköy'de Serpme Kahvaltı");
            phone.WaitUntil(s => s.Contains("[pin*] Karaköy'de"));
            phone.Tap("Karaköy'de Serpme Kahvaltı");
            phone.WaitUntil(s => s.StartsWith("Karaköy'de Serpme Kahvaltı") && s.Contains("Satın Al"));
            phone.Back();

            phone.Tap("Karaköy'de Serpme Kahvaltı");
            phone.WaitUntil(s => s.Contains("[pin*] Karaköy'de") && !s.Contains(Button));
            // A tap on the map itself clears the selection and the preview, bringing the button
            // back.
            phone.Tap("map");
            screen = phone.WaitUntil(s => s.Contains(Button));
            Assert.DoesNotContain("₺", screen);
            Assert.DoesNotContain("[pin*]", screen);
        }

        [Fact]
        public void PinOfTheSecondDealWithTheSameNamePreviewsThatDeal()
        {
            using var phone = Phone.Start(new PhoneOptions { Location = (38.42, 27.15) });
            OpenMap(phone);
            phone.Run(() =>
            {
                var map = Page(phone).FindByName<Map>("TheMap");
                // SendPinClicked fires a pin click directly. Last picks the second pin carrying
                // this label, so the preview must follow the pin itself, not its label.
                map.SendPinClicked(map.Pins.Last(p => p.Label == "Detaylı Oto Yıkama"));
            });
            // The 99 price identifies the second deal of that name.
            phone.WaitUntil(s => s.Contains("Detaylı Oto Yıkama\n99"));
        }

        [Fact]
        public void FilterSearchesWithItsCategoriesDistanceAndPricesAndKeepsTheChoices()
        {
            var searches = new List<string>();
            // The global hook sees every Flurl request the app makes. Only searchmap bodies are
            // kept, URL-decoded so form fields compare as text. The list is written by the hook
            // and read by the test, so both sides lock it.
            FlurlHttp.GlobalSettings.BeforeCall = call =>
            {
                if (call.Request.RequestUri.AbsolutePath.EndsWith("/searchmap"))
                    lock (searches)
                        searches.Add(WebUtility.UrlDecode(call.RequestBody));
            };
            try
            {
                using var phone = Phone.Start();
                OpenMap(phone);
                // Opens the Detaylı Arama filter page through its icon.
                phone.Tap("[ikon F232]");
                phone.WaitUntil(s => s.StartsWith("Detaylı Arama") && s.Contains("Filtrele"));
                // Each tap on a category name ticks its box.
                phone.Tap("Yeme-İçme");
                phone.Tap("Ürün");
                phone.Type("TheMinPriceEntry", "50");
                phone.Type("TheMaxPriceEntry", "500");
                phone.Type("TheDistanceEntry", "6");
                phone.Tap("Filtrele");

                // Galata's coffee (34.90) is under the price range; the headphones at 5 km are within 6 km.
                var screen = phone.WaitUntil(s => s.Contains("[Yakınımda]") && Pins(s) == 4);
                foreach (var name in new[] { "Sultanahmet'te", "Karaköy'de", "Döküm Tava Seti", "Kablosuz Bluetooth Kulaklık" })
                    Assert.Contains("[pin] " + name, screen);
                string last;
                lock (searches)
                    last = searches.Last();
                // The trailing & checks that each form value ends exactly there, so categoryIds
                // holds 220 and 218 and nothing else.
                Assert.Contains("categoryIds=220,218&", last);
                Assert.Contains("minPrice=50&", last);
                Assert.Contains("maxPrice=500&", last);
                Assert.Contains("distance=6&", last);

                // A later search without a new filter still uses it.
                phone.Tap(Button);
                Assert.Equal(4, Pins(phone.WaitUntil(s => s.Contains("[Yakınımda]"))));

                phone.Tap("[ikon F232]");
                // Reopening the filter shows the kept choices: ticked boxes as [x] before their
                // names, and the entered numbers in the fields.
                screen = phone.WaitUntil(s => s.StartsWith("Detaylı Arama") && s.Contains("[Mesafe (km): 6]"));
                Assert.Contains("[ ]\nTurizm\n[x]\nÜrün\n[x]\nYeme-İçme", screen);
                Assert.Contains("[ ]\nÇocuk", screen);
                Assert.Contains("[En Düşük Fiyat: 50", screen);
                Assert.Contains("[En Yüksek Fiyat: 500", screen);
            }
            finally
            {
                // Cleared in finally so that later tests in the same process do not write into
                // this list.
                FlurlHttp.GlobalSettings.BeforeCall = null;
            }
        }

        [Fact]
        public void FirstSearchIsAroundTheDevicesFix()
        {
            using var phone = Phone.Start(new PhoneOptions { Location = (39.92, 32.85) });
            var screen = OpenMap(phone);
            // With the device placed at 39.92, 32.85, the first search runs around that fix
            // instead of the default point.
            Assert.Equal(5, Pins(screen));
            Assert.Contains("[pin] Tunalı'da Serpme Kahvaltı", screen);
        }

        [Fact]
        public async Task FailedSearchKeepsTheLastPins()
        {
            // A server of its own, so it can be shut down after the first search without affecting
            // other tests.
            var server = ApiServer.Start();
            using var phone = Phone.Start(new PhoneOptions { ApiUrl = ApiServer.Address(server) });
            try
            {
                Assert.Equal(8, Pins(OpenMap(phone)));
            }
            finally
            {
                // After disposal, the next search cannot reach the API.
                await server.DisposeAsync();
            }
            Pan(phone, 39.92, 32.85);
            phone.Tap(Button);
            // The failed search still settles, but the eight pins from the default point stay,
            // unlike the empty-area search that clears them.
            Assert.True(phone.WaitSettled());
            var screen = phone.WaitUntil(s => s.Contains(Button));
            Assert.Equal(8, Pins(screen));
            Assert.Contains("[pin] Döküm Tava Seti", screen);
        }
    }
}
