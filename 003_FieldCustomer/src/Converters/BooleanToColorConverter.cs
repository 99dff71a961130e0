// BooleanToColorConverter: border colour of a focused input (ConverterParameter "0" / "3"), for Trasmissione, Parametri, ProfilePage(Fatt) and the account lists.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FieldCustomer.Converters
{
    public class BooleanToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value is the focus flag, and the parameter picks the palette. The value is
            // cast to bool only in the two known cases.
            switch (parameter?.ToString())
            {
                case "0":
                    // When focused the border takes the PrimaryColor resource; when not focused, a
                    // fixed light grey.
                    return (bool)value ? Application.Current.Resources["PrimaryColor"] : Color.FromHex("#ced2d9");
                case "3":
                    // Same focus rule, using Gray-200 when not focused. Both keys must exist in
                    // the application resources, because the indexer throws on a missing key.
                    return (bool)value ? Application.Current.Resources["PrimaryColor"] : Application.Current.Resources["Gray-200"];
                default:
                    // Any other parameter, or none, gives a transparent border.
                    return Color.Transparent;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
