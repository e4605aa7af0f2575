using System;
using System.Globalization;
using Xamarin.Forms;

namespace DORVAREN
{
    /// <summary>
    /// Incoming messages sit on the left, sent ones on the right.
    /// </summary>
    public class MessageAlignmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool incoming && incoming ? LayoutOptions.Start : LayoutOptions.End;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Text colour of a bubble: dark on incoming, white on sent.
    /// </summary>
    public class MessageColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool incoming && incoming ? Color.Black : Color.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Background of a bubble: light grey on incoming, the app's red on sent.
    /// </summary>
    public class MessageStackStyle : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool incoming && incoming ? Color.FromHex("#EEEEEE") : Color.FromHex("#F44336");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Margin of a bubble: a wider gap on the side it does not sit on.
    /// </summary>
    public class MessageMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool incoming && incoming ? new Thickness(5, 2, 50, 2) : new Thickness(50, 2, 5, 2);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
