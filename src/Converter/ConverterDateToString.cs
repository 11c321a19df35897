using System;
using System.Globalization;
using Xamarin.Forms;

namespace PTTracker.Converter
{
	/// <summary>
    /// Converter date to string.
    /// </summary>
	public sealed class ConverterDateToString : IValueConverter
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
			var returnValue = string.Empty;

			// Anything that is not a DateTime, null included, shows "Not a date".
			if (value is DateTime)
			{
				var dateTimeValue = (DateTime)value;

				if (value == null)
				{
                    returnValue = "NA";
				}
				else if ((dateTimeValue == DateTime.MinValue) || (dateTimeValue == DateTime.MaxValue))
				{
					// MinValue and MaxValue act as unset markers and never go through ToLocalTime.
					returnValue = "Unset";
				}
				else
				{
					// The culture's short date and short time patterns are joined by one space. A
					// value of Unspecified kind is treated as UTC by ToLocalTime.
					returnValue = dateTimeValue.ToLocalTime().ToString(culture.DateTimeFormat.ShortDatePattern) + " " + dateTimeValue.ToLocalTime().ToString(culture.DateTimeFormat.ShortTimePattern);
				}
			}
			else
			{
				returnValue = "Not a date";
			}

			return returnValue;
		}

        /// <summary>
        /// Converts the specified value back to its string representation.
        /// </summary>
        /// <returns>The back.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Always returns an empty string, whatever the input.
			return "";
		}
	}
}
