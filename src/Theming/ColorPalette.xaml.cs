/*
 * Code-behind for a XAML resource dictionary; construction loads the entries declared in its XAML.
 */
using Xamarin.Forms;

namespace DalriRa.Theming {
    public partial class ColorPalette : Xamarin.Forms.ResourceDictionary {
        
        public ColorPalette() {
            this.InitializeComponent();
        }
    }
}
