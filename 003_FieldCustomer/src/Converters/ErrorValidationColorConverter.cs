// ErrorValidationColorConverter: border colour of EmailEntry: focused, invalid email (the entry is the ConverterParameter) or plain.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FieldCustomer.Converters
{
    public class ErrorValidationColorConverter : IValueConverter
    {
        /// <summary>
        /// Set in XAML. Only "0" gives a coloured border on focus; any other value gives a
        /// transparent one.
        /// </summary>
        public string PageVariantParameter { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Focus takes priority: while the entry is focused, the email is not checked.
            if ((bool)value)
                return PageVariantParameter == "0" ? Application.Current.Resources["PrimaryColor"] : Color.Transparent;
            // When not focused, a non-empty text that fails EmailErrata turns the border red. An
            // empty text, or a parameter that is not an Entry, counts as valid.
            if (StringToBooleanConverter.EmailErrata((parameter as Entry)?.Text))
                return Application.Current.Resources["Red"];
            // Otherwise the border uses the same light grey as BooleanToColorConverter's "0" case.
            return Color.FromHex("#ced2d9");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
