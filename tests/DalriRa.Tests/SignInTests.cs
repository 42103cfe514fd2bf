/*
 * Drives the app's sign-in, registration, agreement-link and forgotten-password screens end to end
 * through a started Phone, tapping and typing by visible label and waiting for text in the
 * rendered screen. The helpers build on one another: OpenLogin starts from the main tabs,
 * OpenRegister goes on from it, and FillRegister and PickCityAndTerms complete the register form.
 * Alert waits for a warning box and closes it, so the next step sees the form again.
 * StartRecording collects each HTTP request into a shared list, so tests can assert that failed
 * validation sends nothing, while Settings, Events and Toasts show the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalriRa.Helpers;
using DalriRa.Host;
using Flurl.Http;
using Xunit;

namespace DalriRa.Tests
{
    public class SignInTests
    {
        /// <summary>Starts the phone with each request's path and form body added to calls (the phone's Dispose undoes it).</summary>
        internal static Phone StartRecording(List<string> calls)
        {
            var phone = Phone.Start();
            // Read after Phone.Start, so the handler the phone installed is the one chained to at
            // the end of the new handler.
            var phoneBeforeCall = FlurlHttp.GlobalSettings.BeforeCall;
            FlurlHttp.GlobalSettings.BeforeCall = call =>
            {
                // The handler can run on HTTP threads while the test thread reads the list, so
                // both sides lock the same list. Each entry is the path, a space and the form
                // body, for example "/api/auth/facebooklogin facebookToken=fb-…&deviceTypeId=300".
                lock (calls)
                    calls.Add(call.Request.RequestUri.AbsolutePath + " " + call.RequestBody);
                phoneBeforeCall(call);
            };
            return phone;
        }

        /// <summary>
        /// Counts entries by case-insensitive prefix, so passing a bare path counts every request
        /// to it whatever its body; "/api/auth/login a=1" counts once for "/api/auth/Login".
        /// </summary>
        internal static int Count(List<string> calls, string path)
        {
            lock (calls)
                return calls.Count(c => c.StartsWith(path, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>From the start: Hesabım, then its sign-in button.</summary>
        internal static void OpenLogin(Phone phone)
        {
            phone.Tap("Hesabım");
            // Waiting for the signed-out Hesabım text first ensures the next tap reaches that
            // page's Giriş Yap button; the password-entry marker then shows the login page is
            // open.
            phone.WaitUntil(s => s.Contains("Kuponlarını görmek için giriş yapmalısın."));
            phone.Tap("Giriş Yap");
            phone.WaitUntil(s => s.Contains("#ThePasswordEntry"));
        }

        /// <summary>
        /// Fills and submits without waiting, so each caller waits for its own expected result,
        /// such as the Hesabım tab or an alert.
        /// </summary>
        internal static void SignIn(Phone phone, string password = "Demo1234")
        {
            phone.Type("E-Posta Adresi", "demo@dalrira.example");
            phone.Type("Şifre", password);
            phone.Tap("Giriş Yap");
        }

        static void OpenRegister(Phone phone)
        {
            OpenLogin(phone);
            phone.Tap("Üye Ol");
            // The first-name entry marker shows the register page is open.
            phone.WaitUntil(s => s.Contains("#TheFirstnameEntry"));
        }

        static void FillRegister(Phone phone, string email)
        {
            phone.Type("Ad", "Ayşe");
            phone.Type("Soyad", "Demir");
            phone.Type("E-Posta Adresi", email);
            phone.Type("Telefon", "5321234567");
            phone.Type("Şifre", "Gizli123");
        }

        static void PickCityAndTerms(Phone phone)
        {
            phone.Tap("Şehir Seçiniz");
            phone.Answer("İzmir");
            phone.Tap("Kullanım koşullarını okudum ve kabul ediyorum");
            // "[x]" followed by a newline and the label is how a ticked checkbox renders, so this
            // confirms both the picker answer and the tick took effect.
            phone.WaitUntil(s => s.Contains("< İzmir >") && s.Contains("[x]\nKullanım koşullarını"));
        }

        /// <summary>
        /// Matches the "Uyarı" box header with the message on the next line, answers Tamam to close
        /// it, and returns the screen as it looked with the alert.
        /// </summary>
        static string Alert(Phone phone, string message)
        {
            var screen = phone.WaitUntil(s => s.Contains("┌ Uyarı\n│ " + message));
            phone.Answer("Tamam");
            return screen;
        }

        [Fact]
        public void DemoCustomerSignsInStoresSessionSendsLoginAndHesabimShowsThem()
        {
            using var phone = Phone.Start();
            OpenLogin(phone);
            SignIn(phone);
            phone.WaitUntil(s => s.Contains("[Hesabım]") && s.Contains("Deniz Yılmaz") && s.Contains("demo@dalrira.example"));
            // All three settings are read in one Run call.
            var (token, guid, expiry) = phone.Run(() => (Settings.Token, Settings.CustGuid, Settings.ExpireTimeTicks));
            Assert.NotEmpty(token);
            Assert.True(Guid.TryParse(guid, out _));
            // The stored expiry is in UTC ticks and must lie in the future.
            Assert.True(expiry > DateTime.UtcNow.Ticks);
            Assert.Contains("login method=email", phone.Events);
            Assert.Contains("LoginPage platform=Android", phone.Events);
        }

        [Fact]
        public void EmptyFieldsAlertWithoutRequestAndWrongPasswordShowsServerMessage()
        {
            var calls = new List<string>();
            using var phone = StartRecording(calls);
            OpenLogin(phone);
            phone.Type("Şifre", "Demo1234");
            phone.Tap("Giriş Yap");
            Alert(phone, "E-Posta bilgisi boş olamaz!");
            phone.Type("E-Posta Adresi", "demo@dalrira.example");
            // A password of only spaces is expected to be rejected the same way as an empty one.
            phone.Type("Şifre", "   ");
            phone.Tap("Giriş Yap");
            Alert(phone, "Şifre bilgisi boş olamaz!");
            // Neither validation failure may reach the server.
            Assert.Equal(0, Count(calls, "/api/auth/Login"));

            SignIn(phone, "Yanlis99");
            Alert(phone, "E-posta adresi veya şifre hatalı.");
            // No "┌" means the alert is closed and the login page is still shown.
            phone.WaitUntil(s => s.Contains("#ThePasswordEntry") && !s.Contains("┌"));
            Assert.Equal(1, Count(calls, "/api/auth/Login"));
            // A failed login leaves the token empty and logs no login event.
            Assert.Equal("", phone.Run(() => Settings.Token));
            Assert.DoesNotContain(phone.Events, e => e.StartsWith("login "));
        }

        [Fact]
        public void FacebookNoLeavesPageOpenAndYesSignsInThroughServer()
        {
            var calls = new List<string>();
            using var phone = StartRecording(calls);
            OpenLogin(phone);
            phone.Tap("Facebook ile Giriş Yap");
            phone.WaitUntil(s => s.Contains("Facebook ile giriş yapılsın mı? (e/h)"));
            phone.Answer("h");
            phone.WaitUntil(s => s.Contains("#ThePasswordEntry") && !s.Contains("┌"));
            // Declining with "h" stores no tokens and sends no request.
            Assert.Equal(("", ""), phone.Run(() => (Settings.Token, Settings.FacebookActiveToken)));
            Assert.Equal(0, Count(calls, "/api/auth/facebooklogin"));

            phone.Tap("Facebook ile Giriş Yap");
            phone.Answer("e");
            phone.WaitUntil(s => s.Contains("[Hesabım]") && s.Contains("Facebook Kullanıcısı"));
            var (token, fbToken) = phone.Run(() => (Settings.Token, Settings.FacebookActiveToken));
            Assert.NotEmpty(token);
            Assert.StartsWith("fb-", fbToken);
            // The request body carries the same fb- token that was stored, with device type 300.
            Assert.Contains(calls, c => c.StartsWith("/api/auth/facebooklogin facebookToken=" + fbToken + "&deviceTypeId=300"));
        }

        [Fact]
        public void RegisterCreatesCustomerSignsInAndClosesRegisterAndLogin()
        {
            var calls = new List<string>();
            using var phone = StartRecording(calls);
            OpenRegister(phone);
            FillRegister(phone, "ayse@example.com");
            PickCityAndTerms(phone);
            // Choosing a topic ticks the newsletter consent, which the request later reports as
            // TatilNews=True.
            phone.Tap("Tatil");
            phone.Tap("Üye Ol");
            phone.WaitUntil(s => s.Contains("[Hesabım]") && s.Contains("Ayşe Demir") && s.Contains("ayse@example.com"));
            var (token, playerId) = phone.Run(() => (Settings.Token, Settings.PlayerId));
            Assert.NotEmpty(token);
            Assert.NotEmpty(playerId);
            var register = calls.Single(c => c.StartsWith("/api/auth/Register "));
            // Picking İzmir is expected to send CityPath=35.
            Assert.Contains("CityPath=35", register);
            // The registration reports the stored PlayerId as UserId.
            Assert.Contains($"UserId={playerId}&DeviceTypeId=300", register);
            Assert.Contains("TatilNews=True", register);
            Assert.Contains("sign_up method=email", phone.Events);
        }

        [Fact]
        public void RegisterChecksFieldsCityTermsAndNewsletterInOrderBeforeAnyRequest()
        {
            var calls = new List<string>();
            using var phone = StartRecording(calls);
            OpenRegister(phone);
            // The checks run in a fixed order, name, city, terms, then newsletter, and each alert
            // is cleared only by fixing its field.
            phone.Tap("Üye Ol");
            Alert(phone, "Ad bilgisi boş olamaz!");
            FillRegister(phone, "ayse@example.com");
            phone.Tap("Üye Ol");
            Alert(phone, "Lütfen şehir seçiniz!");
            phone.Tap("Şehir Seçiniz");
            phone.Answer("İzmir");
            phone.Tap("Üye Ol");
            Alert(phone, "Lütfen kullanım şartları seçeniğini onaylayın!");
            phone.Tap("Kullanım koşullarını okudum ve kabul ediyorum");
            // A topic ticks the newsletter consent; unticking the consent afterwards is refused.
            phone.Tap("Ankara");
            phone.WaitUntil(s => s.Contains("[x]\nKampanyalardan"));
            phone.Tap("Kampanyalardan e-posta yoluyla haberdar olmak istiyorum");
            phone.Tap("Üye Ol");
            Alert(phone, "E-Bülten alabilmeniz için kampanyalardan e-posta yoluyla haberdar olmak istiyorum seçeneğini seçmelisiniz!");
            // None of the four refused attempts sent a Register request or stored a token.
            Assert.Equal(0, Count(calls, "/api/auth/Register"));
            Assert.Equal("", phone.Run(() => Settings.Token));
        }

        [Fact]
        public void RegisterWithTakenEmailShowsFailureAndStaysOpen()
        {
            using var phone = Phone.Start();
            OpenRegister(phone);
            FillRegister(phone, "demo@dalrira.example");
            PickCityAndTerms(phone);
            phone.Tap("Üye Ol");
            Alert(phone, "Kullanıcı oluşturulamadı! Lütfen tekrar deneyiniz");
            // Starting with "Üye Ol" and showing the first-name entry means the register page
            // stays open after the failure.
            phone.WaitUntil(s => s.StartsWith("Üye Ol") && s.Contains("#TheFirstnameEntry") && !s.Contains("┌"));
            Assert.Equal("", phone.Run(() => Settings.Token));
        }

        [Fact]
        public void RegisterAgreementLinksOpenWebPageWithTitleAndAddress()
        {
            using var phone = Phone.Start();
            OpenRegister(phone);
            phone.Tap("Kullanım Koşulları");
            // Each link opens a page titled with the link text that shows its web address.
            phone.WaitUntil(s => s.StartsWith("Kullanım Koşulları") && s.Contains("[web: https://mobileapi.dealsapp.example/htmls/kullanim.html]"));
            // Back returns to the register page so the second link can be tapped.
            phone.Back();
            phone.Tap("Gizlilik Sözleşmesi");
            phone.WaitUntil(s => s.StartsWith("Gizlilik Sözleşmesi") && s.Contains("[web: https://mobileapi.dealsapp.example/htmls/gizlilik.html]"));
        }

        [Fact]
        public void ForgottenPasswordChecksEmailThenServerSendsReminder()
        {
            var calls = new List<string>();
            using var phone = StartRecording(calls);
            OpenLogin(phone);
            phone.Tap("Şifremi Unuttum");
            phone.WaitUntil(s => s.StartsWith("Şifremi Unuttum") && s.Contains("< Şifremi Gönder >"));
            phone.Tap("Şifremi Gönder");
            Alert(phone, "E-Posta bilgisi boş olamaz!");
            phone.Type("E-Posta Adresi", "abc");
            phone.Tap("Şifremi Gönder");
            Alert(phone, "Hatalı e-posta adresi!");
            // Empty and malformed addresses are rejected locally without a request.
            Assert.Equal(0, Count(calls, "/api/auth/forgetpassword"));

            phone.Type("E-Posta Adresi", "yok@example.com");
            phone.Tap("Şifremi Gönder");
            // An unknown address changes nothing on screen, so the wait is on the request count,
            // and no toast may appear.
            phone.WaitUntil(s => Count(calls, "/api/auth/forgetpassword") == 1);
            Assert.Empty(phone.Toasts);
            phone.Type("E-Posta Adresi", "demo@dalrira.example");
            phone.Tap("Şifremi Gönder");
            // Only a known address produces the reminder toast.
            phone.WaitUntil(s => phone.Toasts.Contains("Şifre hatırlatma e-posta adresinize gönderilmiştir."));
        }
    }
}
