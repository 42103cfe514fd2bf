/*
 * Validation rule that passes only a string in exact day.month.four-digit-year form with dots,
 * parsed with invariant culture and no surrounding whitespace. Null and non-string values fail.
 */
namespace DalriRa.Validation
{
    using System;
    using System.Globalization;
    using Plugin.ValidationRules.Interfaces;

    public class IsDateRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value is null)
            {
                return false;
            }

            string format = "dd.MM.yyyy";
            string date = value as string;

            return DateTime.TryParseExact(date, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        }
    }
}
