/*
 * Recolours a check box from one of two bindable colours. UpdateColor runs whenever the tick state
 * or either colour changes, so the box shows the colour that fits its current state.
 */
using Xamarin.Forms;

namespace DalriRa.Controls
{
    /// <summary>
    /// A check box drawn in SelectedColor when ticked and in UnselectedColor otherwise.
    /// </summary>
    public class CustomCheckbox : CheckBox
    {
        public static readonly BindableProperty SelectedColorProperty = BindableProperty.Create(
            propertyName: nameof(SelectedColor),
            returnType: typeof(Color),
            declaringType: typeof(CustomCheckbox),
            defaultValue: Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((CustomCheckbox)bindable).UpdateColor());

        public static readonly BindableProperty UnselectedColorProperty = BindableProperty.Create(
            propertyName: nameof(UnselectedColor),
            returnType: typeof(Color),
            declaringType: typeof(CustomCheckbox),
            defaultValue: Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((CustomCheckbox)bindable).UpdateColor());

        public CustomCheckbox()
        {
            // Until a colour is set or the box is ticked, UpdateColor has not run and Color keeps
            // its base value.
            CheckedChanged += (sender, e) => UpdateColor();
        }

        public Color SelectedColor
        {
            get => (Color)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        public Color UnselectedColor
        {
            get => (Color)GetValue(UnselectedColorProperty);
            set => SetValue(UnselectedColorProperty, value);
        }

        private void UpdateColor()
        {
            // Example: with SelectedColor green and UnselectedColor grey, ticking shows green and
            // unticking shows grey.
            Color = IsChecked ? SelectedColor : UnselectedColor;
        }
    }
}
