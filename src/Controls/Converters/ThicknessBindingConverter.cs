/*
 * Returns a copy of a bound Thickness with one side set to zero. The side comes from the converter
 * parameter when that is a ThicknessSideType; otherwise it comes from the IgnoreThicknessSide
 * property.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GallaNix.Controls.Converters
{
    /// <summary>
    /// 可供选择性删除其中一个方向上的边距
    /// </summary>  
    [ValueConversion(typeof(Thickness), typeof(Thickness), ParameterType = typeof(ThicknessSideType))]
    public class ThicknessBindingConverter : IValueConverter
    {

        /// <summary>
        /// 忽略的方向
        /// </summary>
        public ThicknessSideType IgnoreThicknessSide { get; set; } = ThicknessSideType.None;
 
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Thickness thickness)
            {
                ThicknessSideType sideType = IgnoreThicknessSide;

                // 设置了参数则以参数为准
                if (parameter is ThicknessSideType paramSideType)
                {
                    sideType = paramSideType;
                }

                // For example, (5,5,5,5) with Top gives (5,0,5,5). None, or any other value,
                // returns the thickness unchanged.
                return sideType switch
                {
                    ThicknessSideType.Left => new Thickness(0, thickness.Top, thickness.Right, thickness.Bottom),
                    ThicknessSideType.Top => new Thickness(thickness.Left, 0, thickness.Right, thickness.Bottom),
                    ThicknessSideType.Right => new Thickness(thickness.Left, thickness.Top, 0, thickness.Bottom),
                    ThicknessSideType.Bottom => new Thickness(thickness.Left, thickness.Top, thickness.Right, 0),
                    _ => thickness
                };
            }

            // Input that is not a Thickness gives an all-zero Thickness.
            return new Thickness();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning UnsetValue means a two-way binding through this converter leaves its
            // source untouched.
            return DependencyProperty.UnsetValue;
        }
    }
}
