/*
 * Binding converter that negates a bool in both directions. A null or non-bool value makes the
 * cast throw.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Gartetro.Converters
{
    public class InvertBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
