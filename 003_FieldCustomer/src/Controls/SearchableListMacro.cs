// The macro-category list of the catalogue: a Syncfusion list filtered by a text on the category description.
using System;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using FieldCustomer.Models;

namespace FieldCustomer.Controls
{
    public class SearchableListMacro : SfListView
    {
        public static readonly BindableProperty SearchTextMacroProperty = BindableProperty.Create(nameof(SearchTextMacro), typeof(string), typeof(SearchableListMacro), null, propertyChanged: (b, o, n) => ((SearchableListMacro)b).Filtra());

        public string SearchTextMacro { get => (string)GetValue(SearchTextMacroProperty); set => SetValue(SearchTextMacroProperty, value); }

        void Filtra()
        {
            // The text is captured here, so the lambda keeps that value until the property changes
            // and Filtra builds a new one.
            string testo = SearchTextMacro ?? "";
            // Empty text shows every item, and items that are not a MacroModel always pass.
            // Otherwise Descrizione must contain the text, ignoring case.
            DataSource.Filter = o => testo == "" || !(o is MacroModel m) || (m.Descrizione ?? "").IndexOf(testo, StringComparison.OrdinalIgnoreCase) >= 0;
            DataSource.RefreshFilter();
        }
    }
}
