/*
 * Maps a bound value to one of three configurable booleans. Convert picks Null for null and
 * otherwise asks the overridable IsEmpty to choose between Empty and NotEmpty. Subclasses
 * therefore change only the emptiness test.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriRa.Converters
{
    /// <summary>
    /// Gives Null for a null value, Empty for an empty one and NotEmpty otherwise.
    /// </summary>
    public class NullOrEmptyBooleanConverter : IValueConverter, IMarkupExtension
    {
        /// <summary>
        /// All three default to false. In this base class, a non-null value that is not a string
        /// counts as not empty.
        /// </summary>
        public bool Empty { get; set; }

        public bool NotEmpty { get; set; }

        public bool Null { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is null)
            {
                return Null;
            }

            return IsEmpty(value) ? Empty : NotEmpty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();

        public object ProvideValue(IServiceProvider serviceProvider) => this;

        protected virtual bool IsEmpty(object value) => value is string text && text.Length == 0;
    }
}
