// The product (and canvass) list of the order pages: a Syncfusion list filtered by a search text and a macro-category code.
using System;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using FieldCustomer.Models;

namespace FieldCustomer.Controls
{
    public class SearchableEventList : SfListView
    {
        /// <summary>
        /// A change to either property re-runs Filtra, so the list filters again on every keystroke
        /// and on every category change.
        /// </summary>
        public static readonly BindableProperty SearchTextProperty = BindableProperty.Create(nameof(SearchText), typeof(string), typeof(SearchableEventList), null, propertyChanged: (b, o, n) => ((SearchableEventList)b).Filtra());
        public static readonly BindableProperty SearchTextMacroProperty = BindableProperty.Create(nameof(SearchTextMacro), typeof(string), typeof(SearchableEventList), null, propertyChanged: (b, o, n) => ((SearchableEventList)b).Filtra());

        public string SearchText { get => (string)GetValue(SearchTextProperty); set => SetValue(SearchTextProperty, value); }
        public string SearchTextMacro { get => (string)GetValue(SearchTextMacroProperty); set => SetValue(SearchTextMacroProperty, value); }

        /// <summary>
        /// Installs FilterData and re-evaluates every item. FilterData reads both properties at
        /// call time, so one refresh covers both.
        /// </summary>
        void Filtra()
        {
            DataSource.Filter = FilterData;
            DataSource.RefreshFilter();
        }

        bool FilterData(object obj)
        {
            string testo = SearchText ?? "", macro = SearchTextMacro ?? "";
            // An article passes when its Macroreparto equals the category exactly,
            // case-sensitively, with empty meaning any category, and when the text appears in
            // Descrizione or Codice ignoring case. For example, "lat" matches Codice "LAT05".
            if (obj is TableArticoli art)
                return (macro == "" || art.Macroreparto == macro)
                    && (testo == "" || (art.Descrizione ?? "").IndexOf(testo, StringComparison.OrdinalIgnoreCase) >= 0 || (art.Codice ?? "").IndexOf(testo, StringComparison.OrdinalIgnoreCase) >= 0);
            // Canvass rows ignore the category and are matched on DESCRIZIONE only.
            if (obj is CANVASSM cv)
                return testo == "" || (cv.DESCRIZIONE ?? "").IndexOf(testo, StringComparison.OrdinalIgnoreCase) >= 0;
            // Items of any other type are always shown.
            return true;
        }

        /// <summary>
        /// The second argument is a count, not an end index: skip 20 and top 10 reach the base
        /// method as (20, 30).
        /// </summary>
        public void RefreshListViewItem(int skip, int top, bool forceResetOrigin)
        {
            base.RefreshListViewItem(skip, skip + top, forceResetOrigin);
        }
    }
}
