using Xamarin.Forms;

namespace DalriRa.Views
{
    public partial class ProductDetailPage : BasePage
    {
        public ProductDetailPage ()
        {
            // Loads the XAML, including the product image template and its converters.
            InitializeComponent ();
        }
    }
}
