/*
 * A StackLayout whose XAML binds to its own Display and PinIcon strings. The constructor sets both
 * once, and no code here changes them afterwards.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriRa.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BindingPinView : StackLayout
    {
        string _display;
        string _pinIcon;

        public BindingPinView(string display, string pinIcon)
        {
            InitializeComponent();

            _display = display;
            _pinIcon = pinIcon;
            // This runs after both fields are set, so bindings read the passed values; the getters
            // raise no change notices, so a later field change would not reach them.
            this.BindingContext = this;
        }

        public string Display
        {
            get
            {
                return _display;
            }
        }

        public string PinIcon
        {
            get
            {
                return _pinIcon;
            }
        }
    }
}
