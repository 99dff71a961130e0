using Xamarin.Forms;

namespace FieldCustomer.Views
{
    public partial class Trasmissione : ContentPage
    {
    }
}
