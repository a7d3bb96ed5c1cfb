using System;
using System.Globalization;
using Xamarin.Forms;

namespace EVLETIX.Converters
{
    /// <summary>
    /// Gives the opposite of a bool: true gives false and false gives true.
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;

        /// <summary>
        /// One-way only, so two-way bindings through this converter would throw.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
