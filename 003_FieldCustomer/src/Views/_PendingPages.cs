// TEMPORARY: replaced when the page lands (branches c-ui/d/i/h); the owner removes this file at merge.
// Empty pages with the constructors StartView (and its flyer carousel) call, so StartView builds before they are in.
using System;
using Xamarin.Forms;

namespace FieldCustomer.Views
{
    public partial class Trasmissione : ContentPage { public event EventHandler<EventArgs> RefreshMenu { add { } remove { } } public Trasmissione(bool _aggiorna) { } }
    public partial class Parametri : ContentPage { public Parametri() { } }
    public partial class OrdersHistory : ContentPage { public OrdersHistory() { } }
    public partial class PdfViewer : ContentPage { public PdfViewer(string snamefile, bool asset, int _numeroOrdine) { } }
}
