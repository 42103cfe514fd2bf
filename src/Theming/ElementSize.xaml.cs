/*
 * Code-behind for a XAML resource dictionary; construction loads the entries declared in its XAML.
 */
using Xamarin.Forms;

namespace DalriRa.Theming {
    public partial class ElementSize : Xamarin.Forms.ResourceDictionary {
        
        public ElementSize() {
            this.InitializeComponent();
        }
    }
}
