/*
 * Builds a view from XAML and exposes its inner borderless entry publicly as Emailtxt.
 */
using FieldCustomer.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views
{
  [Preserve(AllMembers = true)]
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class EmailEntry : ContentView
  {
    public BorderlessEntry Emailtxt;

    public EmailEntry()
    {
      InitializeComponent();

      // Must follow InitializeComponent, which loads the XAML content.
      Emailtxt = Email;
    }
  }
}
