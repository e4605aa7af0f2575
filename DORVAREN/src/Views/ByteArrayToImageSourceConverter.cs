using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace DORVAREN.Views
{
    /// <summary>
    /// Shows picture bytes (a stored photo) in an Image; no bytes, no picture.
    /// </summary>
    public class ByteArrayToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is byte[] bytes && bytes.Length > 0)
            {
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
