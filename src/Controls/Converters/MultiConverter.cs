/*
 * Multiplies together every bound value that is a double and returns the product. A shared
 * instance is exposed through a lazily created static property.
 */
using System;
using System.Globalization;
using System.Windows.Data;


namespace GallaNix.Controls.Converters
{
    public class MultiConverter : IMultiValueConverter
    {
        private static MultiConverter instance;

        public static MultiConverter Instance
        {
            get
            {
                if (instance == null)
                    instance = new MultiConverter();

                return instance;
            }
        }
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Starting at 1 means an empty array, or one with no doubles, returns 1. Other values,
            // such as DependencyProperty.UnsetValue, are skipped rather than treated as zero. For
            // example, 2.0, 3.5 and "x" give 7.
            double returnVal = 1;
            foreach (object value in values)
            {
                if (value is double v)
                {
                    returnVal = returnVal * v;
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
