/*
 * Layers a label over a circle inside a fixed 18 by 18 grid. The change callbacks of the bindable
 * Text and BadgeColor properties keep both in step.
 */
using Xamarin.Forms;

namespace DalriRa.Controls
{
    /// <summary>
    /// A round badge showing a short text, such as a count.
    /// </summary>
    public class BadgeView : Grid
    {
        /// <summary>
        /// The change callback copies the new text onto the inner label, which is the only place
        /// the text is shown.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            propertyName: nameof(Text),
            returnType: typeof(string),
            declaringType: typeof(BadgeView),
            defaultValue: default(string),
            propertyChanged: (bindable, oldValue, newValue) => ((BadgeView)bindable)._label.Text = (string)newValue);

        public static readonly BindableProperty BadgeColorProperty = BindableProperty.Create(
            propertyName: nameof(BadgeColor),
            returnType: typeof(Color),
            declaringType: typeof(BadgeView),
            defaultValue: Color.Red,
            propertyChanged: (bindable, oldValue, newValue) => ((BadgeView)bindable)._circle.Color = (Color)newValue);

        private readonly CircleView _circle;
        private readonly Label _label;

        public BadgeView()
        {
            HeightRequest = 18;
            WidthRequest = 18;
            // Radius 9 is half of the 18-unit size, which makes the shape a circle. Color is
            // copied here because the change callback does not run for the Red default.
            _circle = new CircleView { BadgeCornerRadius = 9, Color = BadgeColor };
            _label = new Label
            {
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            // Added after the circle, so the label is drawn on top of it in the same grid cell.
            Children.Add(_circle);
            Children.Add(_label);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color BadgeColor
        {
            get => (Color)GetValue(BadgeColorProperty);
            set => SetValue(BadgeColorProperty, value);
        }
    }
}
