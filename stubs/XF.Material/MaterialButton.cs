// Stand-in of XF.Material, written for this app's headless host.
// A Button with the Material properties AccountPage.xaml sets; AllCaps shows the text upper-cased.
using Xamarin.Forms;

namespace XF.Material.Forms.UI
{
    public enum MaterialButtonType
    {
        Elevated,
        Flat,
        Outlined,
        Text
    }

    public class MaterialButton : Button
    {
        public static readonly BindableProperty AllCapsProperty =
            BindableProperty.Create(nameof(AllCaps), typeof(bool), typeof(MaterialButton), true,
                propertyChanged: (b, o, n) => ((MaterialButton)b).TextTransform = (bool)n ? TextTransform.Uppercase : TextTransform.None);

        /// <summary>
        /// Only stored. Every type draws as a plain Button here, whereas XF.Material styles each
        /// type differently.
        /// </summary>
        public static readonly BindableProperty ButtonTypeProperty =
            BindableProperty.Create(nameof(ButtonType), typeof(MaterialButtonType), typeof(MaterialButton), MaterialButtonType.Elevated);

        public MaterialButton()
        {
            TextTransform = TextTransform.Uppercase;
        }

        public bool AllCaps
        {
            get => (bool)GetValue(AllCapsProperty);
            set => SetValue(AllCapsProperty, value);
        }

        public MaterialButtonType ButtonType
        {
            get => (MaterialButtonType)GetValue(ButtonTypeProperty);
            set => SetValue(ButtonTypeProperty, value);
        }
    }
}
