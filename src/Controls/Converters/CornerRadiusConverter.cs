/*
 * Scales a corner radius one corner at a time, multiplying each corner of the bound value by the
 * matching corner of a CornerRadius given as the converter parameter. A shared instance is exposed
 * through a static property.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace GallaNix.Controls.Converters
{
    public class CornerRadiusConverter : IValueConverter
    {
        private static CornerRadiusConverter instance;

        public static CornerRadiusConverter Instance
        {
            get
            {
                // Creates the shared instance on first access and returns the same object
                // afterwards.
                if (instance == null)
                    instance = new CornerRadiusConverter();

                return instance;
            }
        }

        /// <summary>
        /// 按倍率缩放圆角弧度
        /// </summary>
        /// <param name="value">当前圆角弧度值</param>
        /// <param name="parameter">缩放倍率</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value and the parameter must both be CornerRadius. For example, TopLeft 8 with a
            // parameter TopLeft of 0.5 gives 4. Any other combination returns null.
            if (value is CornerRadius v && parameter is CornerRadius v2)
            {
                CornerRadius c = new CornerRadius
                {
                    TopLeft = v.TopLeft * v2.TopLeft,
                    TopRight = v.TopRight * v2.TopRight,
                    BottomLeft = v.BottomLeft * v2.BottomLeft,
                    BottomRight = v.BottomRight * v2.BottomRight,
                };
                return c;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
