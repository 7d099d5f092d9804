/*
 * Binding converter that reports whether the bound value is non-null: null gives false and any
 * object gives true. Converting back always throws NotSupportedException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Gartetro.Converters
{
    public class PointerToBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ConvertBack is not supported for PointerToBool conversions");
        }
    }
}
