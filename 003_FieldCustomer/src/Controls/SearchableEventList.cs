// The project's list of orders and articles (a Syncfusion list).
using Syncfusion.ListView.XForms;

namespace FieldCustomer.Controls
{
    public class SearchableEventList : SfListView
    {
    }
}
