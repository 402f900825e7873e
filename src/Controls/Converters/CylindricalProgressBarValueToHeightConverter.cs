/*
 * Computes the fill height of a cylindrical progress bar from three bound doubles: progress as a
 * percentage, the bar's total height and its width. A shared instance is exposed through a lazily
 * created static property.
 */
using System;
using System.Globalization;
using System.Windows.Data;


namespace GallaNix.Controls.Converters
{
    public class CylindricalProgressBarValueToHeightConverter : IMultiValueConverter
    {
        private static CylindricalProgressBarValueToHeightConverter instance;

        public static CylindricalProgressBarValueToHeightConverter Instance
        {
            get
            {
                if (instance == null)
                    instance = new CylindricalProgressBarValueToHeightConverter();

                return instance;
            }
        }


        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than three values gives 0. Values that are not all doubles also skip the
            // calculation and return 0.
            if (values.Length < 3)
            {
                return 0;
            }
            double returnVal = 0;

            if (values[0] is double progressValue && values[1] is double height && values[2] is double width)
            {
                // Twice the width is a fixed minimum, so any non-zero progress shows at least that
                // much. The remainder scales with the percentage. With height 200, width 20 and
                // progress 50: (200 - 40) * 50 / 100 + 40 = 120.
                if (progressValue != 0)
                {
                    // Calculate the height
                    returnVal = (height - width * 2) * progressValue / 100 + width * 2;
                }
                else
                {
                    // Zero progress gives no fill at all, not the minimum.
                    returnVal = 0;
                }
            }

            return returnVal;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new Exception("Not implemented");
        }
    }
}
