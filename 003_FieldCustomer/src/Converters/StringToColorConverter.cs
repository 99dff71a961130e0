// StringToColorConverter: a colour written as text (hex) to a Color (declared by OrderListTemplate).
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FieldCustomer.Converters
{
    public class StringToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value as string) ? Color.Default : Color.FromHex((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
