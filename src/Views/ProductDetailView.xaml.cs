/*
 * Loads its compiled XAML layout and exposes an Animate flag for the reveal-animation interface,
 * notifying bindings only when the flag changes.
 */
using Sharpnado.Presentation.Forms.CustomViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriRa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDetailView : ContentView, IAnimatableReveal
    {
        public ProductDetailView()
        {
            InitializeComponent();
        }

        private bool _Animate;
        public bool Animate
        {
            get
            {
                return _Animate;
            }
            set
            {
                // An unchanged value returns early, so bindings get no redundant PropertyChanged
                // notification.
                if (_Animate == value)
                    return;
                _Animate = value;
                OnPropertyChanged();
            }
        }
    }
}
