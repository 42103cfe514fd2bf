/*
 * Code-behind whose constructor only builds this Xamarin.Forms page from its XAML markup.
 */
using Xamarin.Forms;

namespace DalriRa.Views
{
    public partial class SplashScreenPage : ContentPage
    {
        public SplashScreenPage()
        {
            InitializeComponent();
        }
    }
}
