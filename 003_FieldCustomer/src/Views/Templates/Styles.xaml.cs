/*
 * Code-behind for a XAML resource dictionary, compiled at build time and filled with its resources
 * on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FieldCustomer.ViewModels;
using FieldCustomer.Views;

namespace FieldCustomer.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Loads the entries declared in the paired XAML; without this call the dictionary
            // stays empty.
            InitializeComponent();
        }
    }
}
