// The selection controller of the catalogue lists (fades the selected row in), as nested in the other apps' ItemsPage and ListMacro.
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace FieldCustomer.Views
{
    public class SelectionControllerExt : SelectionController
    {
        public SelectionControllerExt(SfListView listView) : base(listView)
        {
        }

        protected override void AnimateSelectedItem(ListViewItem selectedListViewItem)
        {
            base.AnimateSelectedItem(selectedListViewItem);
            selectedListViewItem.Opacity = 0;
            selectedListViewItem.FadeTo(1, 3000, Easing.SinInOut);
        }
    }
}
