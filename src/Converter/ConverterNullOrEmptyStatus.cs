using System;
using System.Globalization;
using Xamarin.Forms;

namespace PTTracker.Converter
{
    /// <summary>
    /// Converter to see if the object is null or an empty string and return
    /// the not null.
    /// </summary>
    public sealed class ConverterNullOrEmptyStatus : IValueConverter
    {
        /// <summary>
        /// Convert the specified value and targetType.
        /// </summary>
        /// <returns>The convert.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Missing or null, return false;
            if (value is string)
            {
                // Whitespace-only text such as "  " still counts as present.
                return !string.IsNullOrEmpty(value as string);
            }

            // Any non-string that is not null gives true, even 0 or false.
            return value != null;
        }

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        /// <returns>The back.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter; writing back from the target throws.
            throw new NotSupportedException();
        }
    }
}
