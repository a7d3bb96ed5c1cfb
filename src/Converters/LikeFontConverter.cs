/*
 * Returns the solid icon font resource for a true bool and the regular one for anything else,
 * including null; ConvertBack is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace EVLETIX.Converters
{
    public class LikeFontConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The resource is looked up in Application.Current on every call, so a missing key
            // makes the indexer throw.
            if (value is bool && (bool)value)
                return Application.Current.Resources["FontAwesomeSolid"];
            else
                return Application.Current.Resources["FontAwesomeRegular"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
