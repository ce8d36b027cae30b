/*
 * Binding converter that negates a bool. Convert throws for anything that is not a bool, null
 * included, and ConvertBack returns null instead of inverting back.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Ralsarex.ZalviDex.Helpers.Converters
{
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool))
                throw new InvalidOperationException("The target must be a boolean");

            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
