/*
 * Page code-behind that loads its XAML layout, with appearing behavior left to BasePage.
 */
using Xamarin.Forms;

namespace DalriRa.Views
{
    public partial class WebPage : BasePage
    {
        public WebPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
