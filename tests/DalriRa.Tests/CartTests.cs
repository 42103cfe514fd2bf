/*
 * Drives the product basket and the Sepetim tab through the Phone host. It covers choosing a
 * variant and quantity, the sign-in detour, the add_to_cart event log, the cart stepper, discount
 * codes, bonus points, deletion and a token the server refuses. The two-person variant costs 89,50
 * each, so 2 come to 179,00. Row prices print with a dot ("179.00"), while totals print with a
 * comma and "TL".
 */
using System.Linq;
using DalriRa.Helpers;
using DalriRa.Host;
using Xamarin.Forms;
using Xunit;

namespace DalriRa.Tests
{
    public class CartTests
    {
        const string Breakfast = "Karaköy'de Serpme Kahvaltı";
        const string ForTwo = "2 Kişilik Serpme Kahvaltı";

        // On the open LoginPage: the demo customer signs in.
        static void SignIn(Phone phone)
        {
            // Entries are addressed by name. The login page shows them as "#…" lines, which is how
            // a caller can tell the page opened.
            phone.Type("TheEmailEntry", "demo@dalrira.example");
            phone.Type("ThePasswordEntry", "Demo1234");
            phone.Tap("Giriş Yap");
        }

        // From Ana Sayfa: the product's basket with the variant ticked, then "SEPETE EKLE".
        static void AddFromHome(Phone phone, string variant)
        {
            // Goes from Ana Sayfa to the product, then to its basket, ticks the variant by its
            // title and taps add. Any dialog that follows is left open for the caller to answer.
            phone.Tap(Breakfast);
            phone.Tap("Satın Al");
            phone.Tap(variant);
            phone.Tap("SEPETE EKLE");
        }

        [Fact]
        public void BasketWarnsAsksToSignInThenAddsTwoAndGoesToCart()
        {
            // OpenProduct returns a phone already on this product's page.
            using var phone = ProductDetailTests.OpenProduct(Breakfast);
            phone.Tap("Satın Al");
            // The basket's icon button shares the product, and the host logs that share in Opened.
            phone.Tap("[ikon F496]");
            phone.WaitUntil(_ => phone.Opened.Any(l => l.StartsWith($"Paylaş: {Breakfast} |")));
            // With nothing ticked, the add is refused with a warning.
            phone.Tap("SEPETE EKLE");
            phone.WaitUntil(s => s.Contains("Lütfen ürün seçiniz"));
            phone.Answer("Tamam");
            phone.Tap(ForTwo);
            // With two variants ticked, the add is refused because only one product may be added.
            phone.Tap("4 Kişilik Serpme Kahvaltı");
            phone.Tap("SEPETE EKLE");
            phone.WaitUntil(s => s.Contains("Sepete sadece bir ürün eklenebilir"));
            phone.Answer("Tamam");
            // Unticking the four-person variant leaves ForTwo, and "+" raises its quantity to 2.
            phone.Tap("4 Kişilik Serpme Kahvaltı");
            phone.Tap("+");

            // While signed out, the add opens the login page as the only modal page.
            phone.Tap("SEPETE EKLE");
            phone.WaitUntil(s => s.Contains("#ThePasswordEntry"));
            Assert.Equal(1, phone.Run(() => Application.Current.MainPage.Navigation.ModalStack.Count));
            SignIn(phone);
            // After sign-in the basket returns with its tick and quantity kept. Nothing was added
            // yet, since no add_to_cart event was logged.
            phone.WaitUntil(s => s.Contains($"- [x] | {ForTwo}") && s.Contains("< - >\n2\n< + >"));
            Assert.DoesNotContain(phone.Events, e => e.StartsWith("add_to_cart"));

            // This time the add succeeds and logs quantity 2 with item id 201. The cart row then
            // shows 2 × 89.50 = 179.00.
            phone.Tap("SEPETE EKLE");
            phone.WaitUntil(s => s.Contains("Sepete Eklendi"));
            Assert.Contains(phone.Events, e => e.StartsWith($"add_to_cart quantity=2 item_name={ForTwo} item_id=201 "));
            phone.Answer("Sepetime git");
            phone.WaitUntil(s => s.Contains("[Sepetim]") && s.Contains($"- {ForTwo} |") && s.Contains("| 179.00") && s.Contains("| 2 |"));
        }

        [Fact]
        public void CartStepsDiscountsUsesPointsAndDeletesRow()
        {
            using var phone = Phone.Start();
            // While signed out, the cart asks for sign-in; signing in from there lands on the
            // empty cart.
            phone.Tap("Sepetim");
            phone.WaitUntil(s => s.Contains("Sepetinizi görmek için giriş yapmalısınız."));
            phone.Tap("Giriş Yap");
            SignIn(phone);
            phone.WaitUntil(s => s.Contains("[Sepetim]") && s.Contains("Sepetinizde ürün bulunmamaktadır."));
            phone.Tap("Ana Sayfa");
            AddFromHome(phone, ForTwo);
            phone.Answer("Ana sayfaya dön");
            phone.WaitUntil(s => s.Contains("[Ana Sayfa]") && s.Contains(Breakfast));

            // The cart loads again when its tab is shown; its variant has no deal text.
            phone.Tap("Sepetim");
            phone.WaitUntil(s => s.Contains($"- {ForTwo} |") && s.Contains("| 89.50") && s.Contains("| 1 |"));
            // The stepper stops at 1: no row goes to zero.
            phone.Tap("-");
            // Waits on the total, then checks that the quantity is still 1.
            Assert.Contains("| 1 |", phone.WaitUntil(s => s.Contains("Toplam: 89,50 TL")));
            phone.Tap("+");
            phone.WaitUntil(s => s.Contains("| 179.00") && s.Contains("| 2 |") && s.Contains("Toplam: 179,00 TL"));
            // Each step recomputes the total: 3 × 89,50 = 268,50, and back to 179,00 at quantity
            // 2.
            phone.Tap("+");
            phone.WaitUntil(s => s.Contains("| 3 |") && s.Contains("Toplam: 268,50 TL"));
            phone.Tap("-");
            phone.WaitUntil(s => s.Contains("| 2 |") && s.Contains("Toplam: 179,00 TL"));

            // The code takes 17,90, a tenth of 179,00, leaving 161,10.
            phone.Type("İndirim Kodu", "INDIRIM10");
            phone.Tap("Uygula");
            phone.WaitUntil(s => s.Contains("İndirim kodu uygulandı.") && s.Contains("İndirim: 17,90 TL") && s.Contains("Toplam: 161,10 TL"));
            // Removing the code restores 179,00 and hides the Kaldır button.
            phone.Tap("Kaldır");
            phone.WaitUntil(s => s.Contains("İndirim kodu kaldırıldı.") && s.Contains("Toplam: 179,00 TL") && !s.Contains("Kaldır >"));
            // Ticking the bonus gives 179,00 − 25,00 = 154,00.
            phone.Tap("25.00 TL'lik bonusumu kullanmak istiyorum");
            phone.WaitUntil(s => s.Contains("[x]") && s.Contains("Kullanılan Bonus: 25,00 TL") && s.Contains("Toplam: 154,00 TL"));
            // An invalid code is rejected and leaves both the bonus and the total unchanged.
            phone.Type("İndirim Kodu", "YANLIS");
            phone.Tap("Uygula");
            phone.WaitUntil(s => s.Contains("Girdiğiniz indirim kodu geçersiz.") && s.Contains("Toplam: 154,00 TL"));

            // What the server keeps comes back on the next showing.
            phone.Tap("Hesabım");
            phone.Tap("Sepetim");
            phone.WaitUntil(s => s.Contains("[Sepetim]") && s.Contains("| 2 |") && s.Contains("[x]") && s.Contains("Toplam: 154,00 TL"));
            // The row's icon button removes the row, which empties the cart.
            phone.Tap("喝");
            phone.WaitUntil(s => s.Contains("Sepetinizde ürün bulunmamaktadır."));
        }

        [Fact]
        public void TokenTheServerRefusesWarnsOnAddAndCartAsksToSignIn()
        {
            using var phone = Phone.Start();
            phone.WaitUntil(s => s.Contains(Breakfast));
            // With a token the server refuses, the add fails with an error. The basket stays open
            // and no add_to_cart event is logged.
            phone.Run(() => Settings.Token = "gecersiz");
            AddFromHome(phone, ForTwo);
            phone.WaitUntil(s => s.Contains("Ürünü sepete eklerken hata oluştu."));
            phone.Answer("Tamam");
            phone.WaitUntil(s => s.Contains("SEPETE EKLE"));
            Assert.DoesNotContain(phone.Events, e => e.StartsWith("add_to_cart"));

            // The two Backs leave the basket and then the product page. The cart then treats the
            // refused token as signed out.
            phone.Back();
            phone.Back();
            phone.Tap("Sepetim");
            phone.WaitUntil(s => s.Contains("[Sepetim]") && s.Contains("Sepetinizi görmek için giriş yapmalısınız."));
        }
    }
}
