/*
 * Currency converter. Convert parses the value's text as a decimal and formats it with the current
 * culture's "C" format, passing null through unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using System.Text.RegularExpressions;

namespace Ralsarex.ZalviDex.Helpers.Converters
{
    public class NumberToCurrencyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            return decimal.Parse(value.ToString()).ToString("C");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var number = Regex.Replace(value.ToString(), @"\D", "");

            if (number.Length <= 0)
                return decimal.Zero;

            if(!long.TryParse(number, out long result))
                return decimal.Zero;

            if (result <= 0)
                return decimal.Zero;

            // ConvertBack keeps only the digits and reads them as cents. For example, "$12.34"
            // leaves "1234", which becomes 12.34, while empty or unparsable digits give zero.
            return (decimal)result / 100;
        }
    }
}
