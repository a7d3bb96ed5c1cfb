using System;
using System.Globalization;
using Xamarin.Forms;

namespace EVLETIX.Converters
{
    /// <summary>
    /// Picks a colour resource by the liked flag. Non-bool and null values get the unliked one.
    /// </summary>
    public class LikeColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool && (bool)value)
                return Application.Current.Resources["IconButtonLike"];
            else
                return Application.Current.Resources["IconButton"];
        }

        /// <summary>
        /// One-way only, so two-way bindings through this converter would throw.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
