using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using DalriRa.Controls;

namespace DalriRa.Converters
{
    /// <summary>
    /// Turns a map category id into its pin icon, for example 218 into pin_218.png.
    /// </summary>
    public class IconConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => BitmapDescriptorFactory.FromView(new BindingPinView("", $"pin_{value}.png"));

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();

        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
