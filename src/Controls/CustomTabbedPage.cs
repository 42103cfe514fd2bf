/*
 * A TabbedPage carrying a bindable bool, IsHidden, which is one-way and defaults to false; the
 * code here only stores it and reports changes.
 */
using Xamarin.Forms;

namespace DalriRa.Controls
{
    public class CustomTabbedPage : TabbedPage
    {
        public static readonly BindableProperty IsHiddenProperty = BindableProperty.Create(
            propertyName: nameof(IsHidden),
            returnType: typeof(bool),
            declaringType: typeof(CustomTabbedPage),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay);

        public bool IsHidden
        {
            get { return (bool)GetValue(IsHiddenProperty); }
            set
            {
                // An equal value returns here; otherwise SetValue stores it and OnPropertyChanged
                // is then raised by name as well.
                if (IsHidden == value)
                {
                    return;
                }

                SetValue(IsHiddenProperty, value);
                OnPropertyChanged(nameof(IsHidden));
            }
        }
    }
}
