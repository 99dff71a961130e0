/*
 * Code-behind for a start page that loads its XAML layout and, when a carousel name is tapped,
 * opens a fixed web address through the system.
 */
using System;
using FieldCustomer.Helper;
using Xamarin.Forms;
using FieldCustomer.ViewModel;
using FieldCustomer.Models;

namespace FieldCustomer.Views {
	public partial class StartView : ContentPage {
		public StartView ()
		{
			// Loads the XAML layout; tap handlers wired there, such as the one below, only take
			// effect after this call.
			InitializeComponent ();
		}
        void OnImageCarouselNameTapped(object sender, EventArgs e)
        {
            Xamarin.Essentials.Launcher.OpenAsync(new Uri("https://portal.example"));
        }
    }
}
