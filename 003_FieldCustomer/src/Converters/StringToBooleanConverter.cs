// StringToBooleanConverter: shows EmailEntry's validation label when the entry (ConverterParameter) lost focus holding an invalid email.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace FieldCustomer.Converters
{
    public class StringToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is the focus flag. The label shows only when the entry is not focused and
            // its text is a bad email, so an empty field shows nothing.
            return !(bool)value && EmailErrata((parameter as Entry)?.Text);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        internal static bool EmailErrata(string email)
        {
            return !string.IsNullOrEmpty(email) && !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
