using System;
using System.Globalization;
using Xamarin.Forms;
using PTTracker.Models;

namespace PTTracker.Converter
{
    /// <summary>
    /// Converter for the Program Run Detail Status to increase readability.
    /// </summary>
    public class ConverterRunDetailStatusToString : IValueConverter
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
            // A null value also fails this type test, so null and any other type both produce an
            // empty string.
            if (value is ExerciseProgramRunDetail)
            {
                if (value == null)
                {
                    returnText = "";
                }
                else
                {
                    var detail = (ExerciseProgramRunDetail)value;

                    // The flags are checked in this order and the first true one wins. For
                    // example, a detail with both Initial and Completed set shows "Not started".
                    // With no flag set the text is "Unknown".
                    if (detail.Initial)
                    {
                        returnText = "Not started";
                    }
                    else if (detail.Partial)
                    {
                        returnText = "Partial";
                    }
                    else if (detail.Skipped)
                    {
                        returnText = "Skipped";
                    }
                    else if (detail.Completed)
                    {
                        returnText = "Done";
                    }
                    else
                    {
                        returnText = "Unknown";
                    }
                }
            }
            else
            {
                returnText = "";
            }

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
            // This always returns an empty string; no detail is ever rebuilt from the text.
            return "";
        }
    }
}
