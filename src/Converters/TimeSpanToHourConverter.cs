/*
 * Formats a positive TimeSpan as total hours and minutes. For example, 1 day 2 h 5 min becomes
 * "26:05". Zero, negative and non-TimeSpan values give "--".
 */
using Xamarin.Forms;

namespace EVLETIX.Converters
{
    public class TimeSpanToHourConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is System.TimeSpan)
            {
                var timeSpan = (System.TimeSpan)value;
                // Hours come from TotalHours truncated, not the Hours component, so spans longer
                // than a day keep counting up.
                if (timeSpan > System.TimeSpan.Zero)
                    return $"{(int)timeSpan.TotalHours:00}:{timeSpan.Minutes:00}";
            }
            return "--";
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
