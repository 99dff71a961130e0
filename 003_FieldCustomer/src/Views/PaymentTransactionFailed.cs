// Page AddCardPage opens when the card payment fails: says so and goes back to the card.
using Xamarin.Forms;

namespace FieldCustomer.Views
{
    public class PaymentTransactionFailed : ContentPage
    {
        public PaymentTransactionFailed()
        {
            Title = "Pagamento";
            var btnIndietro = new Button { Text = "Indietro" };
            btnIndietro.Clicked += (s, e) => Navigation.PopAsync();
            Content = new StackLayout { Padding = 16, Children = { new Label { Text = "Pagamento non riuscito" }, btnIndietro } };
        }
    }
}
