/*
 * Reduces a CornerRadius to one double taken from its top-left corner, optionally multiplied by a
 * numeric parameter. ConvertBack turns a double into a uniform CornerRadius.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GallaNix.Controls.Converters
{
    public class CornerRadiusToDouble : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter != null)
            {
                // The parameter can be anything System.Convert turns into a double, such as the
                // string "0.5" from markup. With that parameter, TopLeft 10 gives 5.
                return ((CornerRadius)value).TopLeft * System.Convert.ToDouble(parameter);
            }
            else
            {
                return ((CornerRadius)value).TopLeft;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter != null)
            {
                // Divides by the same factor so that a round trip keeps the radius: 5 with
                // parameter 0.5 gives a uniform radius of 10.
                return new CornerRadius((double)value / System.Convert.ToDouble(parameter));
            }
            else
            {
                return new CornerRadius((double)value);
            }
        }
    }
}
