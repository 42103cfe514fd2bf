// Stand-in of Xamarin.Forms.StateSquid, written for this app's headless host.
// True when the bound state equals the converter parameter (ActivityIndicator.IsRunning while Loading).
using System;
using System.Globalization;

namespace Xamarin.Forms.StateSquid
{
    public class StateToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is State state && parameter is State expected && state == expected;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
