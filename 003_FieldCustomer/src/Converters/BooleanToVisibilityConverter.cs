// BooleanToVisibilityConverter: OrderListTemplate's delete button shows for orders not yet sent (Trasmetti is "S" in the history).
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FieldCustomer.Converters
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value as string != "S";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
