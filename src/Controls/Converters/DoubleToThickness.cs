using System;
using System.Globalization;
using System.Windows;

namespace GallaNix.Controls.Converters
{
    /// <summary>
    /// Declares the converter methods but does not implement IValueConverter, so a binding cannot
    /// use it as a Converter.
    /// </summary>
    public class DoubleToThickness
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (!(value is double))
            {
                return default(Thickness);
            }
            double v1 = (double)value;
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
                return double.NaN;
            }
            Thickness v1 = (Thickness)value;
            if (parameter is Thickness)
            {
                Thickness v2 = (Thickness)parameter;
                // Returns the sum of the side-by-side products, like
                // DoubleToCornerRadius.ConvertBack, rather than undoing Convert.
                return v1.Top * v2.Top + v1.Left * v2.Left + v1.Right * v2.Right + v1.Bottom * v2.Bottom;
            }
            return v1.Left;
        }
    }
}
