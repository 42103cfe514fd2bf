/*
 * Drives the app through a Phone host to check Ana Sayfa: the city and category lists, how a tap
 * at each category level reloads the rows and logs a view_item_list event, the loading text while
 * the server is silent, the city dialog, search, and opening a product. Each test starts a fresh
 * Phone and disposes it with using. It then reads the rendered screen text, where list rows are
 * lines starting with "- " and prices end with the Lira suffix.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DalriRa.Helpers;
using DalriRa.Host;
using Xunit;

namespace DalriRa.Tests
{
    public class HomeTests
    {
        /// <summary>
        /// Tab-bar text that is present both while loading and after, so on its own it does not
        /// prove that data arrived.
        /// </summary>
        const string Home = "[Ana Sayfa] Yakınımda";
        /// <summary>
        /// Suffix that every price carries in the screen text, as in "149.90" + Lira. Seeing it in
        /// StartHome means at least one product row has been drawn.
        /// </summary>
        const string Lira = " \u200E₺";

        /// <summary>
        /// Waits for the tab bar and a priced row together, so each test begins after the first
        /// category's products have loaded rather than on the loading state.
        /// </summary>
        static Phone StartHome()
        {
            var phone = Phone.Start();
            phone.WaitUntil(s => s.Contains(Home) && s.Contains(Lira));
            return phone;
        }

        /// <summary>
        /// Keeps only category-list events, in the order they were logged, so an equality check
        /// covers both which categories loaded and their sequence.
        /// </summary>
        static string[] CategoryEvents(Phone phone) => phone.Events.Where(e => e.StartsWith("view_item_list")).ToArray();

        [Fact]
        public void HomeShowsCityCategoriesAndEachLevelReloadsItsListsWithAnEvent()
        {
            using var phone = StartHome();
            Assert.Contains("- İstanbul\n- Tatil\n- Ürün\n- Yeme-İçme\n- Güzellik ve Bakım\n- Etkinlik\n- Sultanahmet'te Osmanlı Mutfağı Akşam Yemeği | 149.90" + Lira, phone.Screen());

            phone.Tap("Yeme-İçme");
            // The tapped category's children appear right after the top-level list and before the
            // products. Çemberlitaş being gone shows the product list was replaced, not appended
            // to.
            phone.WaitUntil(s => s.Contains("- Etkinlik\n- Restoran\n- Kahvaltı\n- Kafe ve Tatlı\n- Sultanahmet") && !s.Contains("Çemberlitaş"));
            phone.Tap("Restoran");
            // Picking a subcategory keeps the second-level list but narrows the products, so
            // Karaköy's row must disappear.
            phone.WaitUntil(s => s.Contains("- Kafe ve Tatlı\n- Sultanahmet") && !s.Contains("Karaköy"));
            phone.Tap("Tatil");
            // Switching the top-level category replaces both the second level (Restoran is gone)
            // and the products.
            phone.WaitUntil(s => s.Contains("- Ürün\n- Yurt İçi Otel\n- Yurt Dışı Turlar\n- Şile'de Butik Otelde Hafta Sonu | 749.00" + Lira) && !s.Contains("Restoran"));
            // One event per tap, in tap order: Yeme-İçme, Restoran, Tatil. The exact match also
            // shows that the first load adds no view_item_list event.
            Assert.Equal(new[] { "view_item_list item_category=1100", "view_item_list item_category=1110", "view_item_list item_category=1500" }, CategoryEvents(phone));

            // Tapping the shown Ana Sayfa tab reloads the first category.
            phone.Tap("Ana Sayfa");
            // Ürün directly followed by Yeme-İçme shows that the Tatil children are no longer
            // listed between the top-level rows.
            phone.WaitUntil(s => s.Contains("- Ürün\n- Yeme-İçme") && s.Contains("- Sultanahmet"));
        }

        [Fact]
        public void ThirdLevelShowsOnlyForTwoOrMoreChildren()
        {
            using var phone = StartHome();
            phone.Tap("Güzellik ve Bakım");
            // The category's products load (Çemberlitaş in, Sultanahmet out), yet no Hamam ve
            // Masaj row is drawn below it.
            var screen = phone.WaitUntil(s => s.Contains("- Çemberlitaş") && !s.Contains("- Sultanahmet"));
            Assert.DoesNotContain("- Hamam ve Masaj", screen);
            phone.Tap("Tatil");
            phone.Tap("Yurt İçi Otel");
            // Tapping Yurt İçi Otel adds its own children, Butik Otel and Şehir Oteli, after the
            // second-level list. Its products leave out Roma.
            phone.WaitUntil(s => s.Contains("- Yurt Dışı Turlar\n- Butik Otel\n- Şehir Oteli\n- Şile") && !s.Contains("Roma"));
        }

        [Fact]
        public void HomeShowsLoadingStateWhileTheServerHasNotAnswered()
        {
            // Takes connections and never answers them.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the OS choose a free port, which is read back from LocalEndpoint to
            // build ApiUrl.
            silent.Start();
            try
            {
                using var phone = Phone.Start(new PhoneOptions { ApiUrl = $"http://127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}/" });
                // The tab bar and Lütfen bekleyiniz... appear together, so the page draws its
                // frame before any data answers.
                phone.WaitUntil(s => s.Contains(Home) && s.Contains("Lütfen bekleyiniz..."), 20000);
            }
            finally
            {
                // The phone's using scope ends inside try, so the app is disposed before the
                // listener stops. Stopping in finally releases the port even when the wait throws.
                silent.Stop();
            }
        }

        [Fact]
        public void CityDialogDismissedChangesNothingAndAnkaraReloadsWithItsCategoryFirst()
        {
            using var phone = StartHome();
            phone.Tap("İstanbul");
            // The dialog is drawn into the screen text as a box of numbered choices.
            phone.WaitUntil(s => s.Contains("┌ Şehir seçiniz\n│ 1. Ankara\n│ 2. İstanbul\n│ 3. İzmir"));
            // An empty answer dismisses the dialog without choosing a city.
            phone.Answer("");
            // Waits on Dialog becoming null rather than on screen text, because the home list
            // looks the same before and after.
            var screen = phone.WaitUntil(s => phone.Dialog == null);
            Assert.Contains("İstanbul\n[ikon F009A]\n- İstanbul", screen);
            Assert.Contains("- Sultanahmet", screen);
            Assert.Equal("İstanbul", phone.Run(() => Settings.CityName));

            phone.Tap("İstanbul");
            // The choice is given by its text, not by its number.
            phone.Answer("Ankara");
            // The server lists Hizmet before Ankara; the category named like the city comes first.
            phone.WaitUntil(s => s.Contains("Ankara\n[ikon F009A]\n- Ankara\n- Hizmet\n- Yeme-İçme\n- Eğitim\n- Eğlence\n- Kızılay'da Izgara Menü | 119.90" + Lira));
            Assert.Equal("Ankara", phone.Run(() => Settings.CityName));
        }

        [Fact]
        public void SearchShowsCountAndMatchesAndAMatchOpensItsDetail()
        {
            using var phone = StartHome();
            // Type fills the Arama Yap field and Enter submits it; results open on a page headed
            // Arama Sonucu.
            phone.Type("Arama Yap", "kahv");
            phone.Enter("Arama Yap");
            phone.WaitUntil(s => s.StartsWith("Arama Sonucu") && s.Contains("Toplam 3 adet fırsat bulundu.\n- Karaköy'de Serpme Kahvaltı | 89.50" + Lira + "\n- Galata'da Kahve ve Tatlı Keyfi | 34.90" + Lira + "\n- Tunalı'da Serpme Kahvaltı"));
            // The search is logged with the term exactly as typed.
            Assert.Contains("view_search_results search_term=kahv", phone.Events);
            phone.Tap("Galata'da Kahve ve Tatlı Keyfi");
            phone.WaitUntil(s => s.StartsWith("Galata'da Kahve ve Tatlı Keyfi") && s.Contains("< Satın Al >"));
            // Opening a match logs view_item with that deal's id, 3 for the Galata deal.
            Assert.Contains("view_item item_id=3", phone.Events);
        }

        [Fact]
        public void SearchWithEmptyTermOpensNothingAndWithoutMatchShowsEmptyState()
        {
            using var phone = StartHome();
            phone.Enter("Arama Yap");
            // Gives any navigation the empty submit might start time to finish, so the home check
            // below is meaningful.
            phone.WaitSettled();
            Assert.Contains(Home, phone.Screen());
            phone.Type("Arama Yap", "zzz");
            phone.Enter("Arama Yap");
            var screen = phone.WaitUntil(s => s.StartsWith("Arama Sonucu") && s.Contains("Tüm aramalarımıza rağmen sonuç bulunamadı..."));
            // No match shows the empty-state text with neither a count line nor a
            // view_search_results event.
            Assert.DoesNotContain("Toplam", screen);
            Assert.DoesNotContain(phone.Events, e => e.StartsWith("view_search_results"));
        }

        [Fact]
        public void ProductRowOpensItsDetailPage()
        {
            using var phone = StartHome();
            phone.Tap("Eminönü'nden Boğaz Tekne Turu");
            phone.WaitUntil(s => s.StartsWith("Eminönü'nden Boğaz Tekne Turu") && s.Contains("< Satın Al >"));
            // The row's deal id, 5, is logged on opening.
            Assert.Contains("view_item item_id=5", phone.Events);
        }
    }
}
