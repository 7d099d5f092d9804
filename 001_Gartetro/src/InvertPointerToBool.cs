/*
 * Binding converter that yields true when the bound value is null and false otherwise. It works
 * only one way, because converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Gartetro.Converters
{
    public class InvertPointerToBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ConvertBack is not supported for InvertPointerToBool conversions");
        }
    }
}
