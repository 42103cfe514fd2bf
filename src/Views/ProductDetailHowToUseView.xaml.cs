/*
 * Code-behind for a compiled XAML view whose Animate flag implements IAnimatableReveal and raises
 * a change notification only on real changes.
 */
using System.Runtime.CompilerServices;
using Sharpnado.Presentation.Forms.CustomViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriRa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDetailHowToUseView : ContentView, IAnimatableReveal
    {
        public ProductDetailHowToUseView()
        {
            InitializeComponent();
        }
        public bool Animate
        {
            get
            {
                return animate;
            }
            set
            {
                // Equal assignments return early, so listeners see no redundant change event.
                if(animate == value)
                {
                    return;
                }
                animate = value;
                // The literal must match the property name, or bound listeners won't see updates.
                this.OnPropertyChanged("Animate");
            }
        }
        bool animate;
    }
}
