/*
 * Settings page for connection parameters. The constructor binds a ParamsFTP object from
 * ParamsFTPModels to the layout, so entries edit it directly. Confirm_Clicked checks the required
 * fields in a fixed order and either shows a popup naming the first empty one or hands off to
 * par.SignUpClicked.
 */
using System;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using FieldCustomer.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using FieldCustomer.Controls;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.Buttons;

namespace FieldCustomer.Views
{
    public partial class Parametri : ContentPage
    {
        /// <summary>
        /// Binding source for ParLayout, set once in the constructor; Confirm_Clicked submits
        /// through it.
        /// </summary>
        ParamsFTP par;
        /// <summary>
        /// Shared by the user, password and subdirectory entries. It lowercases only when the text
        /// is exactly one character long, so typing "A" into an empty field gives "a", while
        /// pasting "Abc" at once is left unchanged.
        /// </summary>
        private void UserEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if ((sender as BorderlessEntry).Text.Length == 1)
            {
                (sender as BorderlessEntry).Text = (sender as BorderlessEntry).Text.Substring(0, 1).ToLower() + (sender as BorderlessEntry).Text.Substring(1, (sender as BorderlessEntry).Text.Length - 1);
            }
        }

        public Parametri()
        {
            InitializeComponent();
            par = new ParamsFTPModels().ParametriApp;
            this.ParLayout.BindingContext = par;
            UserEntry.TextChanged += UserEntry_TextChanged;
            PasswordEntry.TextChanged += UserEntry_TextChanged;
            SottodirecotoryEntry.TextChanged += UserEntry_TextChanged;
        }

        private void ReturnBack(object sender, EventArgs args)
        {
            Shell.Current.GoToAsync("..");
        }
        private void Confirm_Clicked(object sender, EventArgs e)
        {
            Label popupContent;
            string smessage = "";
            // The checks form an else-if chain, so only the first empty field is reported, in the
            // order code, customer code, host, user, password.
            if (CodiceEntry.Text == "")
                smessage = "Specificare il codice applicazione";
            else
            if (CodiceClienteEntry.Text == "")
                smessage = "Specificare il codice cliente";
            else
            if (HostEntry.Text == "")
                smessage = "Specificare l'host";
            else
            if (UserEntry.Text == "")
                smessage = "Specificare lo user";
            else
            if (PasswordEntry.Text == "")
                smessage = "Specificare la password";
            if (smessage != "")
            {
                // The template lambda captures smessage, so the label shows the message chosen
                // above each time the popup opens.
                DataTemplate myTemplate = new DataTemplate(() =>
                {
                    popupContent = new Label();
                    popupContent.HeightRequest = 260;
                    popupContent.WidthRequest = 260;
                    popupContent.LineBreakMode = LineBreakMode.WordWrap;
                    popupContent.BackgroundColor = Color.White;
                    popupContent.Padding = new Thickness(10, 10, 10, 10);
                    popupContent.Text = smessage;
                    return popupContent;
                });
                popupLayout.PopupView.HeightRequest = 230;
                popupLayout.PopupView.HeaderTitle = "Attenzione";
                popupLayout.PopupView.ContentTemplate = myTemplate;
                popupLayout.PopupView.BackgroundColor = Color.White;
                popupLayout.IsOpen = true;
            }
            else
            {
                // A password equal to a fixed literal replaces the customer code with a fixed
                // value before submission.
                if (PasswordEntry.Text == "DEMO_PASSWORD")
                {
                    CodiceClienteEntry.Text = "010932";

                }
                // Runs only when every checked field is non-empty; the bound values in par are
                // what gets submitted.
                par.SignUpClicked(e);
            }
        }

        private void Close_Popup(object sender, EventArgs e)
        {
            popupLayout.IsOpen = false;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    break;
                case Device.iOS:
                    // On iOS the page padding follows the safe-area insets, except the bottom
                    // inset is forced to -50.
                    Thickness t = On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
                    t.Bottom = -50;
                    Padding = t;
                    break;
                case Device.UWP:
                    break;
            }
        }
    }
}
