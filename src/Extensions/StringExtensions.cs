/*
 * String helpers for blank tests, cutting text, parsing with the invariant culture and simple
 * format checks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DalriRa.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

        public static bool IsNullOrWhiteSpace(this string value) => string.IsNullOrWhiteSpace(value);

        /// <summary>
        /// Cuts the text to the given length and appends the suffix when it was longer.
        /// </summary>
        public static string Truncate(this string value, int maxLength, string suffix = "")
        {
            if (value is null || value.Length <= maxLength)
            {
                return value;
            }

            // Example: "abcdef" with 3 and "..." gives "abc...", so the result can exceed
            // maxLength by the length of the suffix.
            return value.Substring(0, maxLength) + suffix;
        }

        public static string RemoveWhiteSpace(this string value)
            => value is null ? null : new string(value.Where(c => !char.IsWhiteSpace(c)).ToArray());

        public static string RemoveHtml(this string value)
            => value is null ? null : Regex.Replace(value, "<[^>]*>", " ").Trim();

        /// <summary>
        /// The invariant culture reads "3.5" as 3.5 whatever the device language. Null or invalid
        /// text throws.
        /// </summary>
        public static double ToDouble(this string value)
            => double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);

        public static long ToInt64(this string value)
            => long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);

        public static bool IsEmailValid(this string value)
            => !string.IsNullOrWhiteSpace(value) && Regex.IsMatch(value, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static string ToDelimitedString(this IEnumerable<string> values, string delimiter)
            => values is null ? string.Empty : string.Join(delimiter, values);
    }
}
