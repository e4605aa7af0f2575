using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace DORVAREN.Helper.Converter
{
    /// <summary>
    /// A card's frame: a shadow and the app's red border when the value is true.
    /// </summary>
    public class FramePropertiesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool on = value is bool b && b;
            if (targetType == typeof(Color))
                return on ? Color.FromHex("#F44336") : Color.Transparent;
            return on;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A date as "just now", "5 min ago", "3 h ago", "2 d ago", or the date itself after a week.
    /// </summary>
    public class RelativeDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime date))
                return "";
            TimeSpan age = DateTime.Now - date.ToLocalTime();
            if (age.TotalMinutes < 1) return "just now";
            if (age.TotalHours < 1) return (int)age.TotalMinutes + " min ago";
            if (age.TotalDays < 1) return (int)age.TotalHours + " h ago";
            if (age.TotalDays < 7) return (int)age.TotalDays + " d ago";
            return date.ToLocalTime().ToString("dd MMM yyyy", CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// True when any of the bound values is true.
    /// </summary>
    public class OrConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values != null && values.Any(v => v is bool b && b);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
