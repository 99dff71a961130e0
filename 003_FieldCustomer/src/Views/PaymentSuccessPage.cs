// Page AddCardPage opens when the card payment is approved: says so and goes back.
using Xamarin.Forms;

namespace FieldCustomer.Views
{
    public class PaymentSuccessPage : ContentPage
    {
        public PaymentSuccessPage()
        {
            Title = "Pagamento";
            var btnIndietro = new Button { Text = "Indietro" };
            btnIndietro.Clicked += (s, e) => Navigation.PopAsync();
            Content = new StackLayout { Padding = 16, Children = { new Label { Text = "Pagamento eseguito" }, btnIndietro } };
        }
    }
}
