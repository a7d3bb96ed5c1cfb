/*
 * Yields true only when the value's ToString text contains a non-whitespace character; null, empty
 * and blank values give false.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace EVLETIX.Converters
{
    public class TextNotEmptyConverter : IValueConverter
    {
        /// <summary>
        /// A value whose ToString returns null also gives false, because the type pattern fails.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value?.ToString() is string strValue && !string.IsNullOrWhiteSpace(strValue);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
