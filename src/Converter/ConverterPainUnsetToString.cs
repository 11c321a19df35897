using System;
using System.Globalization;
using Xamarin.Forms;
using PTTracker.Helpers;

namespace PTTracker.Converter
{
    /// <summary>
    /// Converer for pain when pain was not set otherwise.
    /// </summary>
    public class ConverterPainUnsetToString : IValueConverter
    {
        /// <summary>
        /// The workspace for the return text.
        /// </summary>
        private string returnText;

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
            // A boxed int is never null. Null and every other type fall through to the empty
            // string.
            if (value is int)
            {
                if (value == null)
                {
                    returnText = "";
                }
                else
                {
                    var intVal = (int)value;

                    // Default is Unset.
                    if (intVal < 0)
                    {
                        // Any negative level means the pain was never set.
                        returnText = "Unset";
                    }
                    else
                    {
                        // Find returns the first level with this number, or null when none
                        // matches.
                        var item = GeneratePainLevels.UserPainLevels.Find(x => x.LevelNumber == intVal);

                        if (null == item)
                        {
                            // A level missing from the list is shown as its bare number, so 12
                            // becomes "12".
                            returnText = intVal.ToString();
                        }
                        else
                        {
                            returnText = item.Description;
                        }
                    }
                }
            }
            else
            {
                returnText = "";
            }

            // The field is overwritten on every call and holds only the latest result.
            return returnText;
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
