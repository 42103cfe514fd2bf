// Stand-in of FFImageLoading.Forms, written for this app's headless host.
// The XAML gives a name (LoadingPriority="Highest") or a plain number (LoadingPriority="2147483647"); the
// converter takes both, for the runtime XAML loader and for XamlC alike.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Work
{
    [TypeConverter(typeof(LoadingPriorityConverter))]
    public enum LoadingPriority
    {
        Lowest = -10,
        Low = -5,
        Normal = 0,
        High = 5,
        Highest = 10
    }

    public class LoadingPriorityConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) =>
            (LoadingPriority)Enum.Parse(typeof(LoadingPriority), value.Trim(), true);
    }
}
