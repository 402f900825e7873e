/*
 * Builds a Thickness from a double, either uniform or as a Thickness parameter scaled by the
 * double. ConvertBack recovers the double from the thickness.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GallaNix.Controls.Converters
{
    public class DoubleToThickness : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Input that is not a double gives a zero Thickness instead of an error.
            if (!(value is double))
            {
                return default(Thickness);
            }
            double v1 = (double)value;
            // Each side of the parameter is scaled. For example, value 1.5 with Left 10 and Right
            // 10 gives Left 15 and Right 15, while Top and Bottom stay 0.
            if (parameter is Thickness)
            {
                Thickness v2 = (Thickness)parameter;
                Thickness c = new Thickness
                {
                    Top = v2.Top * v1,
                    Left = v2.Left * v1,
                    Bottom = v2.Bottom * v1,
                    Right = v2.Right * v1,
                };
                return c;
            }
            return new Thickness(v1);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Thickness))
            {
                // NaN is returned when the value is not a Thickness.
                return double.NaN;
            }
            Thickness v1 = (Thickness)value;
            if (parameter is Thickness)
            {
                Thickness v2 = (Thickness)parameter;
                // Undoes Convert: each side is the parameter's side times the value, so the sums of
                // the sides give the value back.
                return (v1.Top + v1.Left + v1.Right + v1.Bottom) / (v2.Top + v2.Left + v2.Right + v2.Bottom);
            }
            // Without a parameter the thickness is treated as uniform, so its left side stands for
            // all four.
            return v1.Left;
        }
    }
}
