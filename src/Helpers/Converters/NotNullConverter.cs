/*
 * Binding converter that gives true for any non-null value. ConvertBack runs the same null test,
 * so it returns a bool, never the original object.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Ralsarex.ZalviDex.Helpers.Converters
{
    public class NotNullConverter : IValueConverter
    {
        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert (value, targetType, parameter, culture);
        }
    }
}
