// Log in (drawer "Login"): the customer's email and password against LOGIN_APP (Cl_Database.Leggi_Login); PARAMETRI.LOGIN_OK = "OK" on success.
using System;
using Xamarin.Forms;

namespace FieldCustomer.Views
{
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
        }

        private async void btnlogin_Clicked(object sender, EventArgs e)
        {
            if (App.myDB.Leggi_Login(App.MyApplication.MyParametry.Cliente_Codice_Fittizio, EmailEntry.Text, PasswordEntry.Text))
            {
                await App.myDB.Update_login_status("OK");
                await Navigation.PopAsync(false);
            }
            else
            {
                await DisplayAlert("Attenzione", "Email o password errata", "Ok");
            }
        }
    }
}
