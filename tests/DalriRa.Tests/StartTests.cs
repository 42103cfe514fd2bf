/*
 * Checks startup: the splash ends on the main tabs with server categories and cities, an API that
 * never answers still ends on the tabs, and a location fix becomes the default latitude.
 */
using DalriRa.Host;
using Xunit;

// Forms is process-global: the tests start one phone at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalriRa.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashLoadsCitiesThenShowsHomeTabWithServerCategories()
        {
            using var phone = Phone.Start();
            var screen = phone.WaitUntil(s => s.Contains("[Ana Sayfa] Yakınımda Sepetim Hesabım Diğer") && s.Contains("- Tatil"));
            Assert.Contains("- İstanbul", screen);
            phone.Tap("Hesabım");
            phone.WaitUntil(s => s.Contains("[Hesabım]") && s.Contains("Giriş Yap"));
        }

        [Fact]
        public void ServerThatDoesNotAnswerStillEndsOnMainTabs()
        {
            // Points the API at a local port expected not to answer, allowing 15000 for the failed
            // loading to finish.
            using var phone = Phone.Start(new PhoneOptions { ApiUrl = "http://127.0.0.1:9/" });
            phone.WaitUntil(s => s.Contains("[Ana Sayfa] Yakınımda Sepetim Hesabım Diğer"), 15000);
        }

        [Fact]
        public void LocationFixBecomesTheDefaultPoint()
        {
            using var phone = Phone.Start(new PhoneOptions { Location = (39.92, 32.85) });
            phone.WaitUntil(s => s.Contains("[Ana Sayfa]"));
            // The fixed latitude must be stored unchanged.
            Assert.Equal(39.92, phone.Run(() => Helpers.Settings.DefaultLatitude));
        }
    }
}
