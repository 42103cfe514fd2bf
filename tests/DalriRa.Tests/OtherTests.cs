/*
 * Checks the Diğer tab: entries that open a web page under their title, the invite entry that
 * shares through the device, and a page script call that goes back with payment results. OpenOther
 * waits for the tab's list before each test acts. PaymentProbe is slipped beneath the web page to
 * capture the parameters that going back delivers.
 */
using System.Linq;
using DalriRa.Controls;
using DalriRa.Host;
using DalriRa.Views;
using Prism.Navigation;
using Xamarin.Forms;
using Xunit;

namespace DalriRa.Tests
{
    public class OtherTests
    {
        static Phone OpenOther()
        {
            var phone = Phone.Start();
            phone.WaitUntil(s => s.Contains("[Ana Sayfa]"));
            phone.Tap("Diğer");
            phone.WaitUntil(s => s.Contains("[Diğer]") && s.Contains("- İşletmeler"));
            return phone;
        }

        // The page below the web page in a payment flow: records what going back hands it.
        sealed class PaymentProbe : ContentPage, INavigatedAware
        {
            /// <summary>
            /// Set by OnNavigatedTo; it stays null until something navigates back to the probe.
            /// </summary>
            public INavigationParameters Received;

            /// <summary>
            /// The screen starts with this title once going back lands on the probe.
            /// </summary>
            public PaymentProbe() => Title = "Ödeme";

            /// <summary>
            /// Leaving the probe records nothing.
            /// </summary>
            public void OnNavigatedFrom(INavigationParameters parameters)
            {
            }

            public void OnNavigatedTo(INavigationParameters parameters) => Received = parameters;
        }

        [Fact]
        public void WebEntryOpensItsAddressUnderItsTitleAndBothBacksReturn()
        {
            using var phone = OpenOther();
            phone.Tap("Sık Sorulan Sorular");
            var screen = phone.WaitUntil(s => s.StartsWith("Sık Sorulan Sorular"));
            // The web view is rendered as its address in brackets.
            Assert.Contains("[web: https://mobileapi.app.example/htmls/sss.html]", screen);
            phone.Back();
            phone.WaitUntil(s => s.Contains("[Diğer]") && s.Contains("- Bize Ulaşın"));

            phone.Tap("Kullanım Şartları");
            phone.WaitUntil(s => s.StartsWith("Kullanım Şartları") && s.Contains("htmls/kullanim.html"));
            // The title-bar icon returns to Diğer, just as the system back does.
            phone.Tap("[ikon F141]");
            phone.WaitUntil(s => s.Contains("[Diğer]") && s.Contains("- Bize Ulaşın"));
            // The page counts each showing, the returns included.
            Assert.Equal(3, phone.Events.Count(e => e.StartsWith("OtherPage")));
        }

        [Fact]
        public void InviteSharesTitleAndAddress()
        {
            using var phone = OpenOther();
            phone.Tap("Arkadaşlarını Davet Et");
            // Lets the tap finish; the page stays on Diğer, and exactly one share is recorded with
            // the Paylaş: prefix.
            phone.WaitSettled();
            var shared = Assert.Single(phone.Opened, o => o.StartsWith("Paylaş:"));
            Assert.Contains("Arkadaşlarını Davet Et", shared);
            Assert.Contains("https://www.app.example", shared);
            Assert.Contains("[Diğer]", phone.Screen());
        }

        [Fact]
        public void PageScriptCallGoesBackWithPaymentSuccessAndOrderId()
        {
            using var phone = OpenOther();
            phone.Tap("Hakkımızda");
            phone.WaitUntil(s => s.StartsWith("Hakkımızda"));
            var probe = new PaymentProbe();
            phone.Run(() =>
            {
                var navigation = ((NavigationPage)Application.Current.MainPage).Navigation;
                var web = (WebPage)navigation.NavigationStack.Last();
                // The probe goes directly under the web page, so going back lands on it.
                // InvokeAction then runs the action the page script calls, with 5001 as the order
                // id.
                navigation.InsertPageBefore(probe, web);
                web.FindByName<HybridWebView>("TheHybridWebView").InvokeAction("5001");
            });
            phone.WaitUntil(s => s.StartsWith("Ödeme"));
            var received = phone.Run(() => probe.Received);
            // Going back hands over paymentSuccess as true and orderId as the given string.
            Assert.Equal(true, received["paymentSuccess"]);
            Assert.Equal("5001", received["orderId"]);
        }
    }
}
