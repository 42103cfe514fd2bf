/*
 * A BoxView carrying a bindable double, BadgeCornerRadius, which is one-way and defaults to 0; the
 * shown code only stores and reports this value.
 */
using Xamarin.Forms;

namespace DalriRa.Controls
{
    public class CircleView : BoxView
    {
        public static readonly BindableProperty BadgeCornerRadiusProperty = BindableProperty.Create(
            propertyName: "BadgeCornerRadius",
            returnType: typeof(double),
            declaringType: typeof(CircleView),
            defaultValue: (double)0,
            defaultBindingMode: BindingMode.OneWay);

        public double BadgeCornerRadius
        {
            get { return (double)GetValue(BadgeCornerRadiusProperty); }

            set
            {
                // If the value already matches, the setter returns early, so neither SetValue nor
                // the explicit change notice runs.
                if (BadgeCornerRadius == value)
                {
                    return;
                }

                SetValue(BadgeCornerRadiusProperty, value);
                OnPropertyChanged(nameof(BadgeCornerRadius));
            }
        }
    }
}
