/*
 * Inverts a boolean in both directions, so a round trip through Convert and ConvertBack returns
 * the original value. A null or non-boolean value makes the cast throw.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace GallaNix.Controls.Converters
{
    public class BoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
