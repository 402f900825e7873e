/*
 * Builds a CornerRadius from a double, either uniform or as a CornerRadius parameter scaled by the
 * double. ConvertBack recovers the double from the radius.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace GallaNix.Controls.Converters
{
    public class DoubleToCornerRadius : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Input that is not a double gives a zero radius instead of an error.
            if (!(value is double))
            {
                return  default(CornerRadius);
            }
            double v1 = (double)value;
            // With a CornerRadius parameter each corner is scaled. For example, value 2 with
            // parameter (4,4,0,0) gives (8,8,0,0).
            if (parameter is CornerRadius)
            {
                CornerRadius v2 = (CornerRadius)parameter;
                CornerRadius c = new CornerRadius
                {
                    TopLeft = v2.TopLeft * v1,
                    TopRight = v2.TopRight * v1,
                    BottomLeft = v2.BottomLeft * v1,
                    BottomRight = v2.BottomRight * v1,
                };
                return c;
            }
            return new CornerRadius(v1);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is CornerRadius))
            {
                // NaN is returned when the value is not a CornerRadius.
                return double.NaN;
            }
            CornerRadius v1 = (CornerRadius)value;
            // A parameter whose corners are all zero makes the divisor zero, so the double
            // division gives NaN or infinity instead of throwing.
            if (parameter is CornerRadius)
            {
                CornerRadius v2 = (CornerRadius)parameter;
                // Undoes Convert: each corner is the parameter's corner times the value, so the sums
                // of the corners give the value back. For example, radius 6 with parameter 3 gives 2.
                return (v1.TopLeft + v1.TopRight + v1.BottomLeft + v1.BottomRight) / (v2.TopLeft + v2.TopRight + v2.BottomLeft + v2.BottomRight);
            }
            // Without a parameter the radius is treated as uniform, so its top-left corner stands
            // for all four.
            return v1.TopLeft;
        }
    }
}
