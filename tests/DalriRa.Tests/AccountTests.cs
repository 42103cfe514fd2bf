/*
 * Drives the account tab and the settings page end to end through the Phone host. Each test taps
 * by visible text, waits on the rendered screen text and answers dialogs, and it reads stored
 * settings, the cache and the notification store through Run. OpenLogin, SignIn, StartRecording
 * and Count come from SignInTests through the static import. On screen, list rows start with "- "
 * and split their fields with " | ", buttons show as "< … >", and a dialog is a box whose lines
 * start with "┌" and "│".
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalriRa.Data;
using DalriRa.Helpers;
using DalriRa.Host;
using DalriRa.ViewModels;
using DalriRa.Views;
using MonkeyCache.FileStore;
using Plugin.FacebookClient;
using Xamarin.Forms;
using Xunit;
using static DalriRa.Tests.SignInTests;

namespace DalriRa.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Takes the screen lines that start with "- ". In a coupon row, field 3 after splitting on
        /// " | " is the code, e.g. "DLR-7K2M9Q", after the row's start, the expiry and the "Kupon
        /// Kodu:" label.
        /// </summary>
        static string[] Rows(string screen) => screen.Split('\n').Where(l => l.StartsWith("- ")).ToArray();

        /// <summary>
        /// Waits for a row holding a code the previous list lacks, so the returned screen is the
        /// newly chosen list and not the old one.
        /// </summary>
        static string ShowTab(Phone phone, string tab, string code)
        {
            phone.Tap(tab);
            return phone.WaitUntil(s => Rows(s).Any(r => r.Contains(code)));
        }

        /// <summary>
        /// The wait on the customer name ensures sign-in has finished before Ayarlar is tapped. The
        /// last wait requires the screen to start with Ayarlar and show the logout button.
        /// </summary>
        static void SignInAndOpenSettings(Phone phone)
        {
            OpenLogin(phone);
            SignIn(phone);
            phone.WaitUntil(s => s.Contains("Deniz Yılmaz"));
            phone.Tap("Ayarlar");
            phone.WaitUntil(s => s.StartsWith("Ayarlar") && s.Contains("< Çıkış Yap >"));
        }

        [Fact]
        public void SignedOutHesabimSendsNoRequestAndOffersSignInAndDeals()
        {
            // Every server request is recorded in this list, which is read under lock because the
            // recording host shares it. An unchanged count after opening Hesabım shows that the
            // signed-out tab sent no request.
            var calls = new List<string>();
            using var phone = StartRecording(calls);
            phone.WaitUntil(s => s.Contains("[Ana Sayfa]") && s.Contains("- Tatil"));
            int before;
            lock (calls)
                before = calls.Count;
            phone.Tap("Hesabım");
            phone.WaitUntil(s => s.Contains("[Hesabım]") && s.Contains("Kuponlarını görmek için giriş yapmalısın."));
            lock (calls)
                Assert.Equal(before, calls.Count);

            // The deals button leads back to Ana Sayfa, and the login page must still open from
            // there.
            phone.Tap("Fırsatlara Göz At");
            phone.WaitUntil(s => s.Contains("[Ana Sayfa]"));
            OpenLogin(phone);
        }

        [Fact]
        public void SignedInHesabimListsCouponsByStatusAndSharesActiveOnes()
        {
            using var phone = Phone.Start();
            OpenLogin(phone);
            SignIn(phone);
            // Three rows means all active coupons have loaded. They share one expiry and each has
            // a share button.
            var screen = phone.WaitUntil(s => s.Contains("Deniz Yılmaz") && Rows(s).Length == 3);
            Assert.Contains("demo@dalrira.example", screen);
            Assert.All(Rows(screen), r => Assert.Contains("| Son Kullanma Tarihi: 31.03.2031 | Kupon Kodu: |", r));
            Assert.All(Rows(screen), r => Assert.EndsWith("< Arkadaşınla Paylaş >", r));
            Assert.Equal(new[] { "DLR-7K2M9Q", "DLR-7K2M9R", "DLR-4H8P2A" }, Rows(screen).Select(r => r.Split(" | ")[3]));

            // The share the host logs in Opened must name the first row's code.
            phone.Tap("Arkadaşınla Paylaş");
            phone.WaitUntil(s => phone.Opened.Any(o => o.StartsWith("Paylaş: Arkadaşınla Paylaş | Sultanahmet'te") && o.Contains(" Kupon kodu: DLR-7K2M9Q")));

            // The first order's used coupon is listed here alone, not with its active ones.
            var used = Rows(ShowTab(phone, "Kullanılmış", "DLR-3B6N1C"));
            Assert.Equal(new[] { "DLR-7K2M9S", "DLR-3B6N1C", "DLR-9T5W3E" }, used.Select(r => r.Split(" | ")[3]));
            Assert.Contains("15.03.2024 tarihinde sona erdi", used[1]);
            Assert.DoesNotContain(used, r => r.Contains("Paylaş"));

            var cancelled = Rows(ShowTab(phone, "İptal", "DLR-2Q7Z8F"));
            // A split with count 2 drops only the leading field. The single cancelled row lists
            // two codes separated by a space.
            Assert.Equal("İptal edildi. | Kupon Kodu: | DLR-2Q7Z8F DLR-2Q7Z8G", cancelled.Single().Split(" | ", 2)[1]);
            // Reaches the AccountPage view model through MainPage's root TabbedPage. The first
            // cancelled order's date colour must equal the app's Error resource.
            var colour = phone.Run(() =>
            {
                var tabs = (TabbedPage)((NavigationPage)Application.Current.MainPage).RootPage;
                var account = (AccountPageViewModel)tabs.Children.OfType<AccountPage>().Single().BindingContext;
                return (account.CancelledOrders[0].ExpireDateColor, (Color)Application.Current.Resources["Error"]);
            });
            Assert.Equal(colour.Item2, colour.Item1);

            var expired = Rows(ShowTab(phone, "Süresi Dolmuş", "DLR-6L1R4J"));
            Assert.Contains("31.12.2023 tarihinde sona erdi.", expired.Single());
        }

        [Fact]
        public void LogoutNoKeepsSessionYesClearsSessionFacebookNotificationsAndCache()
        {
            using var phone = Phone.Start();
            OpenLogin(phone);
            phone.Tap("Facebook ile Giriş Yap");
            phone.Answer("e");
            phone.WaitUntil(s => s.Contains("Facebook Kullanıcısı"));
            // A pushed notification and the cached customer info, keyed "Info_" plus CustGuid in
            // Barrel, give the logout something to clear.
            phone.Push("product", "1001", "Yeni fırsat");
            var infoKey = "Info_" + phone.Run(() => Settings.CustGuid);
            phone.Tap("Ayarlar");
            phone.Tap("Çıkış Yap");
            phone.WaitUntil(s => s.Contains("Çıkış yapmak istediğinize emin misiniz?"));
            // Vazgeç cancels: once the dialog box is gone, the token and the cache entry must
            // still be there.
            phone.Answer("Vazgeç");
            phone.WaitUntil(s => s.StartsWith("Ayarlar") && !s.Contains("┌"));
            Assert.NotEmpty(phone.Run(() => Settings.Token));
            Assert.False(Barrel.Current.IsExpired(infoKey));

            phone.Tap("Çıkış Yap");
            // Onayla confirms. Afterwards the stored session values, the Facebook token, the
            // notification store and every .barrel file in the cache directory must all be gone.
            phone.Answer("Onayla");
            phone.WaitUntil(s => s.Contains("[Hesabım]") && s.Contains("Kuponlarını görmek için giriş yapmalısın."));
            var stored = phone.Run(() => new[] { Settings.Token, Settings.CustGuid, Settings.PlayerId, Settings.FacebookActiveToken });
            Assert.All(stored, Assert.Empty);
            Assert.Null(CrossFacebookClient.Current.ActiveToken);
            Assert.Equal(0, phone.Run(() =>
            {
                using var store = new NotificationLiteDbService();
                return store.ReadAllItems().Count();
            }));
            Assert.Empty(Directory.GetFiles(Path.Combine(phone.DataDirectory, "cache"), "*.barrel"));
        }

        [Fact]
        public void ChangePasswordBlankSendsNothingRefusedKeepsSessionNewOneReplacesOldAndLogsOut()
        {
            var calls = new List<string>();
            using var phone = StartRecording(calls);
            SignInAndOpenSettings(phone);
            phone.Tap("Şifremi Değiştir");
            phone.WaitUntil(s => s.Contains("┌ Şifre Değiştir") && s.Contains("[Yeni Şifreniz: ]"));
            // An empty password closes the prompt with no ChangePassword request, counted by path
            // among the recorded calls.
            phone.Answer("");
            phone.WaitUntil(s => s.StartsWith("Ayarlar") && !s.Contains("┌"));
            Assert.Equal(0, Count(calls, "/api/customer/ChangePassword"));

            // A session the server no longer knows: the change is refused and nothing is cleared.
            var token = phone.Run(() => Settings.Token);
            phone.Run(() => Settings.Token = "gecersiz");
            phone.Tap("Şifremi Değiştir");
            phone.Answer("Yeni5678");
            phone.WaitUntil(s => s.Contains("Şifreniz değiştirilemedi. Lütfen daha sonra tekrar deneyiniz."));
            phone.Answer("Tamam");
            Assert.NotEmpty(phone.Run(() => Settings.CustGuid));

            phone.Run(() => Settings.Token = token);
            phone.Tap("Şifremi Değiştir");
            phone.Answer("Yeni5678");
            // After a successful change the app signs out, leaving Token empty, and shows the
            // signed-out Hesabım.
            phone.WaitUntil(s => s.Contains("┌ Bilgi\n│ Şifreniz başarıyla değiştirilmiştir"));
            phone.Answer("Tamam");
            phone.WaitUntil(s => s.Contains("[Hesabım]") && s.Contains("Kuponlarını görmek için giriş yapmalısın."));
            Assert.Equal("", phone.Run(() => Settings.Token));

            // The old password now gets the wrong-credentials warning, and the new one signs in.
            phone.Tap("Giriş Yap");
            SignIn(phone);
            phone.WaitUntil(s => s.Contains("┌ Uyarı\n│ E-posta adresi veya şifre hatalı."));
            phone.Answer("Tamam");
            SignIn(phone, "Yeni5678");
            phone.WaitUntil(s => s.Contains("[Hesabım]") && s.Contains("Deniz Yılmaz"));
        }
    }
}
