using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalriRa.PageModels;

namespace DalriRa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountPage : BasePage
    {
        public AccountPage()
        {
            // Builds the XAML tree; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
